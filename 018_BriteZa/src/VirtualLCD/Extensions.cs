using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ABEdge = BriteZa.Win32.ABEdge;

namespace BriteZa.VirtualLCD
{
    public static class Extensions
    {
        /// <summary>Closes every window of the dictionary and empties it.</summary>
        public static void CloseAll<TKey, TWindow>(this Dictionary<TKey, TWindow> windows) where TWindow : System.Windows.Window
        {
            foreach (var window in windows.Values.ToList())
            {
                window?.Close();
            }

            windows.Clear();
        }

        /// <summary>
        /// The edge of the rectangle that the point lies nearest to, when it is less than the area's
        /// width (left, right) or height (top, bottom) away from it; None otherwise.
        /// </summary>
        public static ABEdge GetEdge(this Rect rect, Point point, Size area)
        {
            var edge = ABEdge.None;
            var nearest = double.MaxValue;

            void Near(ABEdge candidate, double distance, double range)
            {
                if (distance >= 0 && distance < range && distance < nearest)
                {
                    edge = candidate;
                    nearest = distance;
                }
            }

            Near(ABEdge.Left, point.X - rect.Left, area.Width);
            Near(ABEdge.Top, point.Y - rect.Top, area.Height);
            Near(ABEdge.Right, rect.Right - point.X, area.Width);
            Near(ABEdge.Bottom, rect.Bottom - point.Y, area.Height);
            return edge;
        }

        /// <summary>The colour laid over the background with its own alpha, as one colour.</summary>
        public static Color Blend(this Color color, Color background)
        {
            double alpha = color.A / 255.0;
            byte Mix(byte front, byte back) => (byte)Math.Round(front * alpha + back * (1 - alpha));
            return Color.FromArgb(Mix(255, background.A), Mix(color.R, background.R), Mix(color.G, background.G), Mix(color.B, background.B));
        }
    }
}
