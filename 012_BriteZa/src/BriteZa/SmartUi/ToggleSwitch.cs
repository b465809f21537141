/*
 * A Windows Forms control that draws a pill-shaped on/off switch and flips its state on each
 * click. A click toggles On, which raises StateChanged and repaints the control. Mouse enter and
 * leave set IsMouseOver, which raises MouseOverChanged. Painting first fills a rounded background
 * whose color depends on both flags, then draws a round knob in ForeColor at the left or right
 * end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class ToggleSwitch : UserControl
    {
        private bool on;
        private bool isMouseOver;

        public Color OnBackColor { get; set; } = Color.FromArgb(0, 170, 230);
        public Color OffBackColor { get; set; } = Color.FromArgb(128, 128, 128);
        public Color MouseOverOnBackColor { get; set; } = Color.FromArgb(0, 149, 202);
        public Color MouseOverOffBackColor { get; set; } = Color.FromArgb(103, 103, 103);

        public ToggleSwitch()
        {
            // Double-buffered user painting lets the background and knob be drawn in one pass
            // without flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();

            // Data bindings on this control push a change to their source as soon as the bound
            // property changes, not on validation.
            DataBindings.DefaultDataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
        }

        public event EventHandler StateChanged;
        public event EventHandler MouseOverChanged;

        public bool IsOn => On;

        public bool On
        {
            get
            {
                return on;
            }
            set
            {
                // Setting the current value again raises no event and skips the repaint.
                if (on != value)
                {
                    on = value;
                    OnStateChanged();
                    Refresh();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public bool IsMouseOver
        {
            get
            {
                return isMouseOver;
            }
            set
            {
                if (isMouseOver != value)
                {
                    isMouseOver = value;
                    OnMouseOverChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnStateChanged()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnClick(EventArgs e)
        {
            // The state is flipped before base.OnClick, so Click handlers already see the new
            // value.
            On = !On;
            base.OnClick(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            IsMouseOver = false;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            IsMouseOver = true;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            DrawBackground(e.Graphics);
            DrawToggle(e.Graphics);
        }

        protected virtual void OnMouseOverChanged(EventArgs e)
        {
            MouseOverChanged?.Invoke(this, e);
        }

        private Color GetBackColor()
        {
            // Both flags together pick one of four colors; hovering picks the alternate shade for
            // the current state.
            if (IsOn)
            {
                return IsMouseOver ? MouseOverOnBackColor : OnBackColor;
            }
            else
            {
                return IsMouseOver ? MouseOverOffBackColor : OffBackColor;
            }
        }

        private void DrawBackground(Graphics g)
        {
            GraphicsPath pathBackground = GetBackgroundPath();
            using (SolidBrush brBackground = new SolidBrush(GetBackColor()))
            {
                g.FillPath(brBackground, pathBackground);
            }
        }

        private void DrawToggle(Graphics g)
        {
            const int offset = 2;
            int size = Height - 2 * offset - 1;
            // With Height 20 the knob size is 20 - 4 - 1 = 15; with Width 40 it sits at x = 40 -
            // 15 - 2 - 1 = 22 when on and x = 2 when off, always at y = 2.
            Rectangle rect = new Rectangle(IsOn ? Width - size - offset - 1 : offset, offset, size, size);
            using (SolidBrush brToggle = new SolidBrush(ForeColor))
            {
                g.FillEllipse(brToggle, rect);
            }
        }

        private GraphicsPath GetBackgroundPath()
        {
            GraphicsPath path = new GraphicsPath();
            // With Height 20, arcSize is 21: the left half-circle sweeps from bottom through left
            // to top at x 0, the right one from top through right to bottom at x Width - 22, and
            // CloseFigure joins them with straight edges.
            int arcSize = Height + 1;

            path.StartFigure();
            path.AddArc(0, -1, arcSize, arcSize, 90, 180);
            path.AddArc(Width - arcSize - 1, -1, arcSize, arcSize, 270, 180);
            path.CloseFigure();

            return path;
        }
    }
}
