/*
 * Event data carrying the name of the chosen setting, fixed at construction.
 */
using System;

namespace BriteZa.SmartUi
{
    public class SettingSelectedEventArgs : EventArgs
    {
        public SettingSelectedEventArgs(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
