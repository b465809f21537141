/*
 * Computes the snap rectangle for a window outside its screen's working area: it picks the strip
 * above or below the working area, chooses a row one Distance tall inside it, and shows the snap
 * hint while the window is dragged. Inside the working area the base calculation applies, and off
 * every screen nothing changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BriteZa.Win32;
using Size = System.Windows.Size;

namespace BriteZa
{
    namespace VirtualLCD
    {
        public class AppbarSnapping : WorkingAreaSnapping
        {
            protected override void UpdateSnapRectangle()
            {
                var source = PresentationSource.FromVisual(this);
                Matrix m = source.CompositionTarget.TransformToDevice;
                var p = m.Transform(this.Position);
                var position = new System.Drawing.Point((int)p.X, (int)p.Y);

                var screen = System.Windows.Forms.Screen.FromPoint(position);
                // Inside the working area, the base class does the snapping.
                if (screen.WorkingArea.Contains(position))
                {
                    base.UpdateSnapRectangle();
                    return;
                }
                else if (!screen.Bounds.Contains(position))
                {
                    return;
                }

                System.Drawing.Rectangle area;
                // Anything above the working area snaps in the top strip; everything else,
                // including positions beside a left or right taskbar, is treated as the bottom
                // strip.
                if (position.Y < screen.WorkingArea.Y)
                {
                    this.Edge = ABEdge.Top;
                    area = new System.Drawing.Rectangle(screen.Bounds.X, screen.Bounds.Y, screen.Bounds.Width, screen.WorkingArea.Y - screen.Bounds.Y);
                }
                else
                {
                    this.Edge = ABEdge.Bottom;
                    area = new System.Drawing.Rectangle(screen.Bounds.X, screen.WorkingArea.Bottom, screen.Bounds.Width, screen.Bounds.Bottom - screen.WorkingArea.Bottom);
                }

                var m2 = source.CompositionTarget.TransformFromDevice;

                var location = m2.Transform(new System.Windows.Point(area.X, area.Y));
                var size = (Size)m2.Transform(new Vector(area.Width, area.Height));
                // Rows are centred in the strip; e.g. a 60-unit strip with 24-unit rows holds 2
                // rows with 6 units of margin, and a position 30 units down gives n 1 and offset
                // 30, which steps back only if 30 plus 24 exceeded 60.
                var count = Math.Floor(size.Height / this.Distance.Height);

                var offset = (size.Height - count * this.Distance.Height) / 2;
                var n = Math.Floor((Position.Y - location.Y) / this.Distance.Height);
                offset += n * this.Distance.Height;
                if (n > 0)
                {
                    // Keeps the last row inside the strip.
                    if (offset + this.Distance.Height > size.Height)
                    {
                        offset -= this.Distance.Height;
                    }
                }

                this.Top = location.Y + offset;
                this.Left = location.X;
                this.Width = size.Width;
                this.Height = this.Distance.Height;

                // The hint is shown only during a drag.
                if (this.Window.IsDragging)
                {
                    this.Show();
                }
            }
        }
    }
}
