using System;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// When button bank changes, fire an event
    /// </summary>
    public class ButtonBankChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the id and name of the button bank that became current; both are fixed once
        /// built.
        /// </summary>
        public ButtonBankChangedEventArgs(string id, string name)
        {
            Id = id;
            Name = name;
        }
        public string Name { get; private set; }
        public string Id { get; private set; }
    }
}
