using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;

namespace BriteZa.SmartUi
{
    /// <summary>
    /// Base of the view models. While SuspendRaisingPropertyChangedEvents is set, notifications
    /// are held back; clearing it raises each held property name once, in the order first raised.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        private readonly List<string> heldBack = new List<string>();
        private bool suspend;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The dispatcher of the thread that created the object.
        /// </summary>
        public Dispatcher Dispatcher { get; } = Dispatcher.CurrentDispatcher;

        public bool SuspendRaisingPropertyChangedEvents
        {
            get => suspend;
            set
            {
                suspend = value;
                if (!suspend)
                {
                    var names = heldBack.ToArray();
                    heldBack.Clear();
                    foreach (var name in names)
                    {
                        OnPropertyChanged(name);
                    }
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (suspend)
            {
                if (!heldBack.Contains(propertyName))
                {
                    heldBack.Add(propertyName);
                }
                return;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
