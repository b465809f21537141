/*
 * Base class for a self-painted row of a tree view: a background color for normal, hover and
 * selected states, an optional icon child and one line of trimmed text. Hover is tracked through
 * MouseOver, which can point at the node or at its icon, and together with IsSelected it sets the
 * background. The icon is built lazily from SiImage when the node paints or Image is read. Left
 * clicks, including clicks on the icon, are passed to the parent CustomTreeView as a node
 * selection, and CompareTo orders nodes by State group and then by Text.
 */
namespace BriteZa.SmartUi
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public abstract class CustomTreeNode : Control, IComparable<CustomTreeNode>
    {
        public static readonly StringFormat StringFormat = new StringFormat()
        {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter,
            FormatFlags = StringFormatFlags.NoWrap
        };
        public static readonly Pen DividerPen = new Pen(Color.Gray_xD9);
        private delegate Image GetImage();
        private static readonly System.Drawing.Color RegularColor = System.Drawing.Color.White;
        private static readonly System.Drawing.Color ActiveColor = System.Drawing.Color.FromArgb(213, 213, 213);
        private static readonly System.Drawing.Color HoverColor = System.Drawing.Color.FromArgb(235, 235, 235);
        private SiImage siImage;
        private PictureBoxEx picture;
        private Control mouseOver;
        private bool isSelected;
        private bool hidden;

        public NodeState State { get; private set; } = NodeState.RegularCommand;
        /// <summary>
        /// DrawString uses element 0 as the left inset and element 3 as the right inset; the left
        /// value of 28 clears the icon, which is placed at x 5.
        /// </summary>
        public int[] TextPadding { get; protected set; } = new int[4] { 28, 0, 0, 5 };

        protected CustomTreeNode()
            : base()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.TabStop = false;
            // The size is in pixels, so the text height stays the same at every screen DPI and
            // fits the 24-pixel row.
            this.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel);
            this.BackColor = RegularColor;
            this.Height = 24;
        }

        protected CustomTreeNode(NodeState type)
            : this()
        {
            this.State = type;
        }

        /// <summary>
        /// OnMouseOver fires only when hover goes from nothing to something, and OnMouseOut fires
        /// only when it becomes null, so moving from the node onto its icon keeps the hover color
        /// without firing either callback.
        /// </summary>
        public Control MouseOver
        {
            get
            {
                return this.mouseOver;
            }
            protected set
            {
                if (this.mouseOver != value)
                {
                    var tempControl = this.mouseOver;
                    this.mouseOver = value;
                    if (this.mouseOver == null)
                    {
                        this.OnMouseOut(new EventArgs());
                    }
                    else
                    {
                        if (tempControl == null)
                        {
                            this.OnMouseOver(new EventArgs());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DescriptionText is used when non-empty, and Text otherwise.
        /// </summary>
        public virtual string Hint
        {
            get
            {
                if (!string.IsNullOrEmpty(this.DescriptionText))
                {
                    return this.DescriptionText;
                }
                return this.Text;
            }
        }

        public bool IsMouseOver
        {
            get
            {
                return this.MouseOver != null;
            }
        }

        /// <summary>
        /// Selection wins over hover: selected gives ActiveColor, and otherwise the color is
        /// HoverColor while hovered and RegularColor when not.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
                if (this.isSelected)
                    this.BackColor = ActiveColor;
                else
                    this.BackColor = this.IsMouseOver ? HoverColor : RegularColor;
            }
        }
        public CustomTreeNodeCollection ParentCollection { get; set; }

        public string DescriptionText { get; set; }

        public Image Image
        {
            get
            {
                this.LoadImage();
                return this.picture?.Image;
            }
        }

        public SiImage SiImage
        {
            get
            {
                return this.siImage;
            }
            // The picture built from the previous value is disposed, so the next LoadImage builds
            // a new one; the previous SiImage itself is not disposed here.
            set
            {
                this.siImage = value;
                if (this.picture != null)
                {
                    this.Controls.Remove(this.picture);
                    this.picture.Dispose();
                    this.picture = null;
                }
            }
        }

        public bool FilterHidden { get; set; }

        public virtual bool CollapseHidden { get; set; }

        /// <summary>
        /// The three flags are combined with OR, and the setter writes only its own flag, so
        /// setting false can still leave Hidden true.
        /// </summary>
        public virtual bool Hidden
        {
            get
            {
                return this.hidden | this.CollapseHidden | this.FilterHidden;
            }
            set
            {
                this.hidden = value;
            }
        }

        /// <summary>
        /// When states differ, Folder sorts first, NewCommand last, Macro before NewCommand and
        /// RadialMenu before Macro; all other state pairs, and equal states, fall back to comparing
        /// Text with the current culture.
        /// </summary>
        public virtual int CompareTo(CustomTreeNode other)
        {
            if (this.State != other.State)
            {
                if (this.State == NodeState.Folder) return -1;
                if (other.State == NodeState.Folder) return 1;
                if (this.State == NodeState.NewCommand) return 1;
                if (other.State == NodeState.NewCommand) return -1;
                if (this.State == NodeState.Macro) return 1;
                if (other.State == NodeState.Macro) return -1;
                if (this.State == NodeState.RadialMenu) return 1;
                if (other.State == NodeState.RadialMenu) return -1;
            }
            return this.Text.CompareTo(other.Text);
        }

        /// <summary>
        /// ParentCollection and Parent must both be set, because either one being null throws.
        /// </summary>
        public void Remove()
        {
            this.ParentCollection.Remove(this);
            this.Parent.Controls.Remove(this);
        }

        /// <summary>
        /// Example: a 200-pixel-wide node gives a text box starting at x 28 and 167 pixels wide;
        /// hovered text is drawn bold.
        /// </summary>
        protected virtual void DrawString(Graphics graphics)
        {
            Rectangle drawingRectangle = new Rectangle(this.ClientRectangle.Left + this.TextPadding[0], this.ClientRectangle.Top, this.ClientRectangle.Width - this.TextPadding[0] - this.TextPadding[3], this.ClientRectangle.Height);
            if (this.IsMouseOver)
            {
                graphics.DrawString(this.Text, new Font(this.Font, FontStyle.Bold), new SolidBrush(this.ForeColor), drawingRectangle, StringFormat);
            }
            else
            {
                graphics.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), drawingRectangle, StringFormat);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Building the icon before base painting means the picture child exists the first time
            // the node is shown.
            this.LoadImage();
            base.OnPaint(e);
            this.DrawString(e.Graphics);
        }

        /// <summary>
        /// The width is stretched to reach the parent's right edge from the current Left, so an
        /// indented node is narrower.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (this.Parent != null)
            {
                this.Width = this.Parent.Width - this.Left;
            }
        }

        /// <summary>
        /// The parent must be a CustomTreeView; with any other parent, the cast yields null and the
        /// call throws.
        /// </summary>
        protected virtual void OnNodeMouseClick(CustomTreeNodeMouseClickEventArgs e)
        {
            (this.Parent as CustomTreeView).OnNodeSelected(new NodeSelectedEventArgs(e.Node, NodeSelectedEventArgs.NodeAction.None));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            this.OnNodeMouseClick(new CustomTreeNodeMouseClickEventArgs(this, e.Button, e.Clicks, e.X, e.Y));
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            this.MouseOver = this;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (this.MouseOver == this)
            {
                this.MouseOver = null;
            }
            base.OnMouseLeave(e);
        }

        protected virtual void OnMouseOut(EventArgs e)
        {
            this.BackColor = this.isSelected ? ActiveColor : RegularColor;
        }

        protected virtual void OnMouseOver(EventArgs e)
        {
            this.BackColor = HoverColor;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.picture != null)
            {
                this.picture.Left = 5;
                this.picture.Top = this.ClientRectangle.Top + (this.ClientRectangle.Height - this.picture.Height) / 2;
            }
        }

        /// <summary>
        /// Pointing at the icon counts as hovering the node, so MouseOver moves to the icon.
        /// </summary>
        protected virtual void Child_MouseEnter(object sender, EventArgs e)
        {
            this.MouseOver = sender as Control;
        }

        protected virtual void Child_MouseLeave(object sender, EventArgs e)
        {
            // base.OnMouseLeave is called directly, skipping this class's override, which would
            // only clear MouseOver when it is the node itself.
            var control = sender as Control;
            if (this.MouseOver == control)
            {
                this.MouseOver = null;
                base.OnMouseLeave(e);
            }
        }

        private void LoadImage()
        {
            // Runs once per SiImage: after a picture exists, or after a failed load clears
            // siImage, later calls do nothing.
            if (this.siImage != null && this.picture == null)
            {
                Size iconSize = new Size(16, 16);
                GetImage getImage = delegate
                {
                    Image desiredImage = null;
                    try
                    {
                        this.siImage.DesiredSize = iconSize;
                        desiredImage = this.siImage.Image;
                    }
                    catch (FileNotFoundException fnfException)
                    {
                        Log.MessageAsync("File not found loading image " + fnfException.Message);
                        // A missing file returns before the dispose step below, so siImage is kept
                        // and the load is tried again on the next paint.
                        return null;
                    }
                    catch (Exception ex)
                    {
                        Log.MessageAsync("Exception loading image " + ex.Message);
                    }
                    if (desiredImage == null)
                    {
                        // Any other failure, or a null image, disposes and drops the source, so no
                        // further attempt is made.
                        this.siImage.Dispose();
                        this.siImage = null;
                    }
                    return desiredImage;
                };
                Image loadedImage = getImage();
                if (loadedImage != null)
                {
                    this.picture = new PictureBoxEx();
                    Size imageSize = loadedImage.Size;
                    // The width is scaled to a 16-pixel height and rounded up; for example, a 32
                    // by 24 image gives (512 + 23) / 24 = 22.
                    this.picture.Size = new Size((iconSize.Height * imageSize.Width + imageSize.Height - 1) / imageSize.Height, iconSize.Height);
                    this.picture.SizeMode = PictureBoxSizeMode.Zoom;
                    this.picture.Image = loadedImage;
                    this.picture.Left = this.ClientRectangle.Left + 5;
                    // The icon is centred vertically; in the default 24-pixel row, a 16-pixel icon
                    // gets Top 4.
                    this.picture.Top = this.ClientRectangle.Top + (this.ClientRectangle.Height - this.picture.Height) / 2;
                    this.picture.MouseEnter += this.Child_MouseEnter;
                    this.picture.MouseLeave += this.Child_MouseLeave;
                    this.picture.MouseClick += this.Picture_MouseClick;
                    this.Controls.Add(this.picture);
                }
            }
        }

        /// <summary>
        /// Clicks on the icon are routed through OnMouseClick so they select the node; the
        /// coordinates stay relative to the picture.
        /// </summary>
        private void Picture_MouseClick(object sender, MouseEventArgs e)
        {
            this.OnMouseClick(e);
        }
    }
}
