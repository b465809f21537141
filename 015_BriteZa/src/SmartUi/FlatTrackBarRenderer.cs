/*
 * Static drawing helpers for FlatTrackBar: a filled and outlined track, a row of evenly spread
 * tick lines, and a thumb drawn from bitmap resources chosen by TrackBarThumbState.
 * GetBottomPointingThumbSize maps states to the same resources as the thumb drawing, so the layout
 * size matches what is drawn. The pens and brushes are static and shared by every call.
 */
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace BriteZa.SmartUi
{
    public class FlatTrackBarRenderer
    {
        private static readonly Pen TickPen = new Pen(Color.Gray_xD6);
        private static readonly Pen TrackPen = new Pen(Color.Gray_xD6);
        private static readonly Brush TrackBrush = new SolidBrush(Color.Gray_xEB);
        private static readonly Pen DisabledPen = new Pen(Color.Gray_xE8);
        private static readonly Brush DisabledBrush = new SolidBrush(Color.Gray_xFA);

        public static void DrawBottomPointingThumb(Graphics g, Rectangle bounds, TrackBarThumbState state)
        {
            Bitmap bitmap;
            switch (state)
            {
                case TrackBarThumbState.Normal:
                    bitmap = Resource.ThumbEnabled;
                    break;
                case TrackBarThumbState.Pressed:
                    bitmap = Resource.ThumbPressedBlue;
                    break;
                case TrackBarThumbState.Disabled:
                    bitmap = Resource.ThumbDisabled;
                    break;
                // Hot, and any other state not listed, falls through to the ThumbPressed bitmap.
                default:
                    bitmap = Resource.ThumbPressed;
                    break;
            }
            // The bitmap is disposed as soon as it has been drawn.
            using (bitmap)
            {
                g.DrawImage(bitmap, bounds);
            }
        }

        public static void DrawHorizontalTicks(Graphics g, Rectangle bounds, int numTicks)
        {
            if (numTicks == 0)
            {
                return;
            }
            if (numTicks == 1)
            {
                // A single tick is centred in the bounds.
                int x = bounds.Left + (bounds.Width - 2) / 2;
                g.DrawLine(TickPen, x, bounds.Top, x, bounds.Bottom - 1);
                return;
            }
            // Spreads the lines over the width less 2, starting at the left edge. A width of 82
            // with 11 ticks gives spacing 8 and lines at left + 0, 8, … 80; fractional offsets are
            // truncated.
            float spacing = (bounds.Width - 2) / (float)(numTicks - 1);
            for (float i = 0f; i < numTicks; i++)
            {
                int offset = (int)(i * spacing);
                int x2 = bounds.Left + offset;
                g.DrawLine(TickPen, x2, bounds.Top, x2, bounds.Bottom - 1);
            }
        }

        public static void DrawHorizontalTrack(Graphics g, Rectangle bounds, bool enabled = true)
        {
            if (enabled)
            {
                g.FillRectangle(TrackBrush, bounds);
                // Width and height are reduced by 1 so the 1-pixel outline stays inside the filled
                // area.
                g.DrawRectangle(TrackPen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
            else
            {
                g.FillRectangle(DisabledBrush, bounds);
                g.DrawRectangle(DisabledPen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }

        public static Size GetBottomPointingThumbSize(TrackBarThumbState state)
        {
            Size size;
            switch (state)
            {
                case TrackBarThumbState.Normal:
                    size = Resource.ThumbEnabled.Size;
                    break;
                case TrackBarThumbState.Pressed:
                    size = Resource.ThumbPressedBlue.Size;
                    break;
                case TrackBarThumbState.Disabled:
                    size = Resource.ThumbDisabled.Size;
                    break;
                default:
                    size = Resource.ThumbPressed.Size;
                    break;
            }
            return size;
        }
    }
}
