/*
 * A FlowLayoutPanel that holds a ToggleSwitch followed by a text label. Clicks on the label or the
 * panel flip On. The label's mouse events are forwarded to the panel's own handlers.
 * PropertyChanged is raised for On, Size and Text, and when the switch reports a state change. The
 * switch keeps a width-to-height ratio of 2.5. Hover state is worked out from the cursor's screen
 * position, so moving between child controls does not clear it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class ToggleSwitchPanel : FlowLayoutPanel, INotifyPropertyChanged
    {
        /// <summary>
        /// Example: a height of 20 gives a width of 50.
        /// </summary>
        private const double AspectRatio = 2.5;


        #region Data members

        private NoPaddingLabel label;
        private ToggleSwitch toggleSwitch;

        #endregion Data members
        #region Events

        /// <summary>
        /// Notifies clients that a property value has changed, including the
        /// base class <see cref="ToggleSwitchPanel.Text"/> property.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Subscriptions are passed straight to the inner switch's event.
        /// </summary>
        public event EventHandler StateChanged
        {
            add => toggleSwitch.StateChanged += value;
            remove => toggleSwitch.StateChanged -= value;
        }

        #endregion Events
        #region Constructors

        /// <summary>
        /// Creates a new toggle switch with label panel.
        /// </summary>
        public ToggleSwitchPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
        }

        #endregion Constructors
        #region Properties

        public bool On
        {
            get => toggleSwitch.IsOn;
            set
            {
                toggleSwitch.On = value;
                // CallerMemberName supplies "On".
                OnPropertyChanged();
            }
        }

        public new Size Size
        {
            get => base.Size;
            set
            {
                base.Size = value;
                // The label may use at most the width to the right of its left edge.
                label.MaximumSize = new Size(Width - label.Left, Height);
                toggleSwitch.Size = new Size((int)(Height * AspectRatio), Height);
                OnPropertyChanged();
            }
        }

        public override string Text
        {
            get => label.Text;
            set
            {
                label.Text = value;
                // The width comes from the text measured in a bold copy of the panel's Font.
                var boldFont = new Font(Font, FontStyle.Bold);
                var size = TextRenderer.MeasureText(value, boldFont);
                label.Width = size.Width;
                OnPropertyChanged();
            }
        }

        #endregion Properties
        #region Methods

        protected override void OnClick(EventArgs e)
        {
            // Goes through the On setter, so PropertyChanged is raised.
            On = !On;
            base.OnClick(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            var boldFont = new Font(Font, FontStyle.Bold);
            var size = TextRenderer.MeasureText(label.Text, boldFont);
            label.Width = size.Width;
            label.Font = Font;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            toggleSwitch.IsMouseOver = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // MouseLeave also fires when the pointer moves onto a child, so hover is cleared only
            // once the cursor is outside the panel's bounds.
            if (!IsMouseOver())
                toggleSwitch.IsMouseOver = false;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);

            var ySpace = label.Margin;
            // A width of 0 in MaximumSize means unlimited. Example: height 30 with zero vertical
            // margins gives 30.
            var labelHeight = Height - ySpace.Top - ySpace.Bottom;
            if (label.MaximumSize.Height != labelHeight)
                label.MaximumSize = new Size(0, labelHeight);

            ySpace = toggleSwitch.Margin;
            var height = Height - ySpace.Top - ySpace.Bottom;
            if (toggleSwitch.Size.Height != height)
                toggleSwitch.Size = new Size((int)(height * AspectRatio), height);
        }

        private void InitializeComponent()
        {
            label = new NoPaddingLabel();
            toggleSwitch = new ToggleSwitch();
            SuspendLayout();

            // 
            // OnLabel
            // 
            label.AutoEllipsis = true;
            label.AutoSize = true;
            label.BackColor = System.Drawing.Color.Transparent;
            label.Font = Font;
            label.Location = new System.Drawing.Point(1, 0);
            label.Margin = new Padding(9, 0, 0, 0);
            label.MaximumSize = new Size(0, Height);
            label.Name = "OnLabel";
            label.Text = "On";
            label.TextAlign = ContentAlignment.TopLeft;
            label.MouseDown += OnLabel_MouseDown;
            label.MouseMove += OnLabel_MouseMove;
            label.MouseUp += OnLabel_MouseUp;
            label.Click += OnLabel_Click;

            // 
            // toggleSwitch
            // 
            toggleSwitch.DataBindings.Add(new System.Windows.Forms.Binding("BackColor", this, "BackColor", true));
            toggleSwitch.ForeColor = System.Drawing.Color.White;
            toggleSwitch.Margin = new Padding(1, 1, 1, 1);
            toggleSwitch.On = false;
            toggleSwitch.Size = new System.Drawing.Size((int)(Height * AspectRatio), Height);
            toggleSwitch.StateChanged += ToggleSwitch_StateChanged;
            toggleSwitch.MouseOverChanged += ToggleSwitch_MouseOverChanged;
            Controls.Add(toggleSwitch);

            // order is important - it's a FlowLayoutPanel
            Controls.Add(label);
            DoubleBuffered = true;
            ResumeLayout(false);
        }

        /// <summary>
        /// Compares in screen coordinates, because MousePosition is in screen space.
        /// </summary>
        private bool IsMouseOver() => RectangleToScreen(ClientRectangle).Contains(MousePosition);

        private void ToggleSwitch_StateChanged(object sender, EventArgs e) => OnPropertyChanged(nameof(On));

        private void ToggleSwitch_MouseOverChanged(object sender, EventArgs e)
        {
            // Hover is taken again from the cursor position, not from the switch's own state.
            toggleSwitch.IsMouseOver = IsMouseOver();
            Invalidate();
        }

        /// <summary>
        /// Clicking the label toggles the switch in the same way as clicking the panel.
        /// </summary>
        private void OnLabel_Click(object sender, EventArgs e) => OnClick(e);

        private void OnLabel_MouseUp(object sender, MouseEventArgs e) => OnMouseUp(e);

        private void OnLabel_MouseMove(object sender, MouseEventArgs e) => OnMouseMove(e);

        private void OnLabel_MouseDown(object sender, MouseEventArgs e) => OnMouseDown(e);

        #endregion Methods
    }
}
