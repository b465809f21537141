/*
 * A panel that draws its own border in the non-client area. WndProc lets the base handle each
 * message first. On the non-client size calculation it shrinks the client area by the border size
 * on every side. On non-client paint it draws the border through a window device context, using
 * the pen settings from FlatAppearance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriteZa.Win32;

namespace BriteZa.SmartUi {
    internal class FlatPanel : Panel {
        public System.Drawing.Color BorderColor { get; set; }  = Color.Gray_xD9;
        public FlatPanelAppearance FlatAppearance { get; private set; } = new FlatPanelAppearance();

        public FlatPanel() {
            // The base border is turned off so the only border is the one drawn in WmNcPaint.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer,
               true);
            base.BorderStyle = BorderStyle.None;
        }

        [DefaultValue(BorderStyle.FixedSingle)]
        public new BorderStyle BorderStyle {
            get { return BorderStyle.FixedSingle; }
        }

        protected override void WndProc(ref Message m) {
            base.WndProc(ref m);

            switch ((WM)m.Msg) {
                case WM.NonClientCalculateSize:
                    this.WmNcCalcSize(ref m);
                    break;

                case WM.NonClientPaint:
                    this.WmNcPaint(ref m);
                    break;
            }
        }

        private void WmNcPaint(ref Message m) {
            if (BorderStyle == BorderStyle.None) {
                return;
            }

            IntPtr hdc = BriteZa.Win32.User32.NativeMethods.GetWindowDC(m.HWnd);

            using (Graphics g = Graphics.FromHdc(hdc)) {
                // The pen is centred on the rectangle's edge, so pulling in by half its width
                // keeps the stroke inside the window. With BorderSize 3 the inset is 1.
                int inflate = FlatAppearance.BorderSize / 2;
                // Width − 1 and Height − 1 are used because DrawRectangle covers one pixel more
                // than its size.
                Rectangle rectangle = new Rectangle(0, 0, Width - 1, Height - 1);
                rectangle.Inflate(-inflate, -inflate);

                Pen pen = new Pen(FlatAppearance.BorderColor, FlatAppearance.BorderSize) {
                    DashStyle = FlatAppearance.BorderDashStyle
                };

                if (FlatAppearance.BorderDashPattern != null) {
                    pen.DashPattern = FlatAppearance.BorderDashPattern;
                }

                g.DrawRectangle(pen, rectangle);
            }

            // The window DC is released only after the Graphics built on it has been disposed.
            BriteZa.Win32.User32.NativeMethods.ReleaseDC(m.HWnd, hdc);
        }

        private void WmNcCalcSize(ref Message m) {
            if (BorderStyle == BorderStyle.None) {
                return;
            }

            // A zero WParam means LParam points to a single rectangle; otherwise the first
            // rectangle of the parameter block is the proposed client area. For example,
            // BorderSize 1 on a 100×50 window leaves a 98×48 client area.
            if (m.WParam == IntPtr.Zero) {
                Rect rect = Marshal.PtrToStructure<Rect>(m.LParam);
                rect.Inflate(-FlatAppearance.BorderSize, -FlatAppearance.BorderSize);
                Marshal.StructureToPtr(rect, m.LParam, false);
            } else {
                NcCalcSizeParams ncParams = Marshal.PtrToStructure<NcCalcSizeParams>(m.LParam);
                ncParams.Rectangles[0].Inflate(-FlatAppearance.BorderSize, -FlatAppearance.BorderSize);
                Marshal.StructureToPtr(ncParams, m.LParam, false);
            }
        }
    }
}
