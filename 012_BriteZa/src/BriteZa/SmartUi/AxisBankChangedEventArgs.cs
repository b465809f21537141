using System;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// When axis bank changes, fire an event
    /// </summary>
    public class AxisBankChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the id and name of the axis bank that became current; both are fixed once built.
        /// </summary>
        public AxisBankChangedEventArgs(string id, string name)
        {
            Id = id;
            Name = name;
        }
        public string Name { get; private set; }
        public string Id { get; private set; }
    }
}
