using System;

namespace _telraNo
{
    /// <summary>
    /// Event argument for command select events.
    /// </summary>
    public class CommandSelectEventArgs : EventArgs
    {
        /// <summary>
        /// Represents state of command select event.
        /// </summary>
        public enum CommandState
        {
            /// <summary>
            /// None.
            /// </summary>
            None,
            /// <summary>
            /// Requsete macro edit.
            /// </summary>
            EditMacro,
            /// <summary>
            /// Request radial menu edit.
            /// </summary>
            EditRadialMenu,
            /// <summary>
            /// Requsete macro delete.
            /// </summary>
            DeleteMacro,
            /// <summary>
            /// Request radial menu delete.
            /// </summary>
            DeleteRadialMenu
        }

        /// <summary>
        /// Gets node from which event are raised.
        /// </summary>
        public CustomTreeNode Node;
        /// <summary>
        /// Gets sate of command select event.
        /// </summary>
        public CommandState State;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandSelectEventArgs"/> class.
        /// </summary>
        /// <param name="node">Node.</param>
        /// <param name="state">Sate of command events.</param>
        public CommandSelectEventArgs(CustomTreeNode node, CommandState state)
        {
            // Both values are stored as given, so node may be null and state may be None.
            State = state;
            // Node and State are public fields, so a handler can overwrite them after the event is
            // raised.
            Node = node;
        }
    }
}
