using System;

namespace _telraNo
{
    /// <summary>
    /// Event argument for CategoryExpand event.
    /// </summary>
    public class ExpandEventArgs : EventArgs
    {
        /// <summary>
        /// Gets top of expand animation.
        /// </summary>
        public int Top;
        /// <summary>
        /// Gets bottom of expand animation.
        /// </summary>
        public int Bottom;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpandEventArgs"/> class.
        /// </summary>
        /// <param name="top">Top of expand animation.</param>
        /// <param name="bottom">Bottom of expand animation.</param>
        public ExpandEventArgs(int top, int bottom)
        {           
            // Top and Bottom are stored without a check, so nothing guarantees that Top is at or
            // above Bottom.
            Top = top;
            Bottom = bottom;
        }
    }
}
