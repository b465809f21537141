/*
 * Defines three render modes and event args that pass the chosen mode to RenderingTypeChanged
 * handlers.
 */
using System;

namespace cytaLix
{
    public enum RenderingType
    {
        Shaded,
        Wireframe,
        ShadedWithLines
    }

    public delegate void RenderingTypeChanged(object sender, RenderingTypeEventArgs e);

    public class RenderingTypeEventArgs : EventArgs
    {
        public RenderingTypeEventArgs(RenderingType type)
        {
            Type = type;
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public RenderingType Type { get; private set; }
    }
}
