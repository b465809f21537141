/*
 * A self-painted row control for a custom tree: each node has a kind (NodeState), a depth, and a
 * collection of child nodes, and paints its own text, icon and divider lines. The constructor
 * builds per-kind picture boxes and forwards their mouse events to the node, so hover and click
 * act on the whole row. Clicking a node with children flips its expansion, marks descendants
 * hidden or shown through CollapseHidden, and asks the parent CustomTreeView to re-layout and
 * scroll. Clicking a leaf reports a selection to that view. Visibility comes from three separate
 * flags, and CompareTo orders siblings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace _telraNo {
	public class CustomTreeNode : Control, IComparable<CustomTreeNode> {
		public static readonly Color regularColor = Color.White;
		public static readonly Color activeColor = Color.FromArgb(213, 213, 213);
		private static readonly Color hoverColor = Color.FromArgb(235, 235, 235);

		private static readonly Pen dashPen = new Pen(Color.FromArgb(128, 128, 128));
		private static readonly Pen dividerPen = new Pen(Color.FromArgb(217, 217, 217));

		private static readonly StringFormat stringFormat, deviceStringFormat;

		NodeState state = NodeState.RegularCommand;
		PictureBox arrowPicture = null;
		PictureBox editPicture = null;
		PictureBox deletePicture = null;
		public PictureBox devicePicture = null;
		public PictureBoxEx commandPicture = null;
		bool isHovered = false;
		bool isExpanded = true;
		bool isSelected = false;
		int level;

		/// <summary>
		/// Three independent reasons to hide a row: a collapsed ancestor, a filter, and explicit
		/// hiding. GetLastVisibleChildBottom treats a row as visible only when all three are false.
		/// </summary>
		bool collapseHidden = false;
		bool filterHidden = false;
		bool hidden = false;

		public CustomTreeNodeCollection Nodes;
		/// <summary>
		/// The collection this node sits in; Remove takes the node out of it.
		/// </summary>
		public CustomTreeNodeCollection ParentCollection;

		public bool IsExpanded {
			// Relies on arrowPicture and commandPicture, which only the Category branch of the
			// constructor creates.
			set {
				this.isExpanded = value;
				this.CheckArrowImage();
				this.commandPicture.Image = this.isExpanded ? Resource.folder_open : Resource.folder_closed;
			}
			get {
				return this.isExpanded;
			}
		}
		public bool IsSelected {
			set {
				this.isSelected = value;
				// Only category rows have an arrow to update. An unselected row still under the
				// pointer keeps the hover color.
				if (this.state == NodeState.Category) {
					this.CheckArrowImage();
				}
				this.BackColor = this.isSelected ? activeColor : this.isHovered ? hoverColor : regularColor;
			}
			get {
				return this.isSelected;
			}
		}
		public int Level {
			get {
				return this.level;
			}
		}

		/// <summary>
		/// When true, OnPaint draws this row's text in bold.
		/// </summary>
		public bool containsSelection = false;

		/// <summary>
		/// stringFormat keeps text on one line and trims it with an ellipsis; deviceStringFormat,
		/// used for Device rows, sets no wrap or trimming flags.
		/// </summary>
		static CustomTreeNode() {
			deviceStringFormat = new StringFormat();
			deviceStringFormat.Alignment = StringAlignment.Near;
			deviceStringFormat.LineAlignment = StringAlignment.Center;
			stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			dashPen.DashPattern = new float[] { 2, 1 };
		}
		public CustomTreeNode(NodeState state, int level) {
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.state = state;
			this.level = level;
			// Children sit one level deeper; OnParentChanged narrows each level by 10 pixels.
			this.Nodes = new CustomTreeNodeCollection(level + 1);
			this.TabStop = false;
			this.BackColor = regularColor;
			switch (this.state) {
				case NodeState.RegularCommand:
				case NodeState.AppExtCommand:
					this.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel);
					break;
				case NodeState.NewCommand:
					this.Font = new Font("Tahoma", 12, FontStyle.Bold, GraphicsUnit.Pixel);
					this.ForeColor = Color.FromArgb(0,170,230);
					break;
				case NodeState.Category:
					this.Font = new Font("Tahoma", 14, FontStyle.Regular, GraphicsUnit.Pixel);
					this.commandPicture = new PictureBoxEx();
					this.commandPicture.Size = Resource.folder_closed.Size;
					this.commandPicture.Image = this.isExpanded ? Resource.folder_open : Resource.folder_closed;
					this.commandPicture.MouseEnter += Picture_MouseEnter;
					this.commandPicture.MouseLeave += Picture_MouseLeave;
					this.commandPicture.MouseClick += Picture_MouseClick;
					this.Controls.Add(this.commandPicture);

					this.arrowPicture = new PictureBox();
					this.arrowPicture.Size = Resource.SmartUI_Button_ArrowUp.Size;
					this.arrowPicture.Image = this.isExpanded ? Resource.SmartUI_Button_ArrowUp : Resource.SmartUI_Button_ArrowDown;
					this.arrowPicture.MouseEnter += Picture_MouseEnter;
					this.arrowPicture.MouseLeave += Picture_MouseLeave;
					this.arrowPicture.MouseClick += Picture_MouseClick;
					this.Controls.Add(this.arrowPicture);
					break;
				case NodeState.Macro:
				case NodeState.RadialMenu:
					this.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel);

					this.editPicture = new PictureBox();
					this.editPicture.Size = Resource.SmartUI_BTN_Edit.Size;
					this.editPicture.Image = Resource.SmartUI_BTN_Edit;
					this.editPicture.MouseEnter += editPicture_MouseEnter;
					this.editPicture.MouseLeave += editPicture_MouseLeave;
					this.Controls.Add(this.editPicture);

					this.deletePicture = new PictureBox();
					this.deletePicture.Size = Resource.SmartUI_BTN_Delete.Size;
					this.deletePicture.Image = Resource.SmartUI_BTN_Delete;
					this.deletePicture.MouseEnter += deletePicture_MouseEnter;
					this.deletePicture.MouseLeave += deletePicture_MouseLeave;
					this.Controls.Add(this.deletePicture);

					this.commandPicture = new PictureBoxEx();
					this.commandPicture.Size = new Size(16, 16);
					this.commandPicture.SizeMode = PictureBoxSizeMode.Zoom;
					this.commandPicture.MouseEnter += Picture_MouseEnter;
					this.commandPicture.MouseLeave += Picture_MouseLeave;
					this.commandPicture.MouseClick += Picture_MouseClick;
					if (this.state == NodeState.Macro) {
						this.editPicture.MouseClick += editMacroPicture_MouseClick;
						this.deletePicture.MouseClick += deleteMacroPicture_MouseClick;
						this.commandPicture.Image = Resource.UserDefinedMacros;
					} else {
						this.editPicture.MouseClick += editRadialMenuPicture_MouseClick;
						this.deletePicture.MouseClick += deleteRadialMenuPicture_MouseClick;
						this.commandPicture.Image = Resource.SmartUI_RadialMenu_4_0;
					}
					this.Controls.Add(this.commandPicture);
					// m_readOnly still holds its initial false here, so these buttons start
					// visible until ReadOnly is set.
					this.editPicture.Visible = !m_readOnly;
					this.deletePicture.Visible = !m_readOnly;
					break;
				case NodeState.Device:
					this.Font = new Font("Tahoma", 12, FontStyle.Regular, GraphicsUnit.Pixel);
					this.devicePicture = new PictureBox();
					this.devicePicture.Size = new Size(48, 48);
					this.devicePicture.MouseEnter += Picture_MouseEnter;
					this.devicePicture.MouseLeave += Picture_MouseLeave;
					this.devicePicture.MouseClick += Picture_MouseClick;
					this.Controls.Add(this.devicePicture);
					break;
			}
		}
		/// <summary>
		/// Order: categories first, with "Driver" then "AppCommand" ahead of other categories. Next
		/// come all other kinds mixed by Text, then RadialMenu, then Macro, and NewCommand last.
		/// For example, a Macro row sorts after a Device row whatever their texts.
		/// </summary>
		public int CompareTo(CustomTreeNode other) {
			if (this.state == NodeState.Category && other.state == NodeState.Category) {
				if (this.Name == "Driver" && other.Name != "Driver") {
					return -1;
				} else if (this.Name != "Driver" && other.Name == "Driver") {
					return 1;
				} else if (this.Name == "AppCommand" && other.Name != "AppCommand") {
					return -1;
				} else if (this.Name != "AppCommand" && other.Name == "AppCommand") {
					return 1;
				}
			}
			if (this.state == NodeState.Category && other.state != NodeState.Category) {
				return -1;
			} else if (this.state != NodeState.Category && other.state == NodeState.Category) {
				return 1;
			} else if (this.state == NodeState.NewCommand && other.state != NodeState.NewCommand) {
				return 1;
			} else if (this.state != NodeState.NewCommand && other.state == NodeState.NewCommand) {
				return -1;
			} else if (this.state == NodeState.Macro && other.state != NodeState.Macro) {
				return 1;
			} else if (this.state != NodeState.Macro && other.state == NodeState.Macro) {
				return -1;
			} else if (this.state == NodeState.RadialMenu && other.state != NodeState.RadialMenu) {
				return 1;
			} else if (this.state != NodeState.RadialMenu && other.state == NodeState.RadialMenu) {
				return -1;
			} else {
				// Same group: falls back to comparing display text.
				return this.Text.CompareTo(other.Text);
			}
		}

		String m_descriptionText = null;
		public String DescriptionText {
			get {
				return m_descriptionText;
			}
			set {
				m_descriptionText = value;
			}
		}
		SiImage m_siImage = null;
		private string m_sortCommand = null;

		public string SortCommand {
			get {
				return m_sortCommand;
			}
			set {
				m_sortCommand = value;
			}
		}

		public SiImage SiImage {
			get {
				return m_siImage;
			}
			set {
				m_siImage = value;
				// Dropping the current picture makes the next OnPaint build a new one from this
				// image.
				if (commandPicture != null) {
					this.Controls.Remove(commandPicture);
					commandPicture.Dispose();
					commandPicture = null;
				}
			}
		}

		/// <summary>
		/// Pointer events on the child pictures are forwarded so the row's hover and click logic
		/// runs as if the row itself were hit.
		/// </summary>
		private void Picture_MouseEnter(object sender, EventArgs e) {
			this.OnMouseEnter(e);
		}
		private void Picture_MouseLeave(object sender, EventArgs e) {
			this.OnMouseLeave(e);
		}

		/// <summary>
		/// Edit and delete button clicks report the matching CommandState to the parent
		/// CustomTreeView without toggling or selecting the row.
		/// </summary>
		private void deleteMacroPicture_MouseClick(object sender, MouseEventArgs e) {
			(this.Parent as CustomTreeView).SelectCommand(new CommandSelectEventArgs(this, CommandSelectEventArgs.CommandState.DeleteMacro));
		}
		private void deleteRadialMenuPicture_MouseClick(object sender, MouseEventArgs e) {
			(this.Parent as CustomTreeView).SelectCommand(new CommandSelectEventArgs(this, CommandSelectEventArgs.CommandState.DeleteRadialMenu));
		}
		private void editMacroPicture_MouseClick(object sender, MouseEventArgs e) {
			(this.Parent as CustomTreeView).SelectCommand(new CommandSelectEventArgs(this, CommandSelectEventArgs.CommandState.EditMacro));
		}
		private void editRadialMenuPicture_MouseClick(object sender, MouseEventArgs e) {
			(this.Parent as CustomTreeView).SelectCommand(new CommandSelectEventArgs(this, CommandSelectEventArgs.CommandState.EditRadialMenu));
		}

		/// <summary>
		/// Swaps to the hover or normal button image, then forwards the event to the row.
		/// </summary>
		private void deletePicture_MouseLeave(object sender, EventArgs e) {
			this.deletePicture.Image = Resource.SmartUI_BTN_Delete;
			this.OnMouseLeave(e);
		}
		private void deletePicture_MouseEnter(object sender, EventArgs e) {
			this.deletePicture.Image = Resource.SmartUI_BTN_Delete_hover;
			this.OnMouseEnter(e);
		}
		private void editPicture_MouseLeave(object sender, EventArgs e) {
			this.editPicture.Image = Resource.SmartUI_BTN_Edit;
			this.OnMouseLeave(e);
		}
		private void editPicture_MouseEnter(object sender, EventArgs e) {
			this.editPicture.Image = Resource.SmartUI_BTN_Edit_hover;
			this.OnMouseEnter(e);
		}
		private void Picture_MouseClick(object sender, MouseEventArgs e) {
			this.OnMouseClick(e);
		}
		protected override void OnPaint(PaintEventArgs e) {
			// Builds the icon lazily on paint, only when an SiImage is set and no picture exists,
			// such as after the SiImage setter removed the old one.
			if (this.m_siImage != null && commandPicture == null) {
				GetImage getImage = () => {
					Image image = null;
					try {
						image = m_siImage.Image;
					} catch (System.IO.FileNotFoundException x) {
						Log.Message("File not found loading image " + x.Message, false);
						return null;
					} catch (Exception x) {
						Log.Message("Exception loading image " + x.Message, false);
					}
					// A null image discards the SiImage so later paints stop retrying. The
					// FileNotFoundException path returns before this and keeps the SiImage.
					if (image == null) {
						this.m_siImage.Dispose();
						this.m_siImage = null;
					}
					return image;
				};

				Image commandImage = getImage();
				if (commandImage != null) {
					this.commandPicture = new PictureBoxEx();
					const int k_h = 16;
					Size sz = commandImage.Size;
					// Scales to 16 pixels high, keeping the aspect ratio and rounding the width
					// up: a 40x30 image gives (16*40+29)/30 = 22 wide.
					this.commandPicture.Size = new Size((k_h * sz.Width + sz.Height - 1) / sz.Height, k_h);
					this.commandPicture.SizeMode = PictureBoxSizeMode.Zoom;
					this.commandPicture.Image = commandImage;
					this.commandPicture.Left = this.ClientRectangle.Left + 5;
					this.commandPicture.Top = this.ClientRectangle.Top + (this.ClientRectangle.Height - this.commandPicture.Height) / 2;
					this.commandPicture.MouseEnter += Picture_MouseEnter;
					this.commandPicture.MouseLeave += Picture_MouseLeave;
					this.commandPicture.MouseClick += Picture_MouseClick;
					this.Controls.Add(this.commandPicture);
				}
			}

			base.OnPaint(e);

			// rightMargin is the text's offset from the left edge and leftMargin the space left
			// free on the right. 63 clears the 48-pixel device picture at x=5.
			int rightMargin = this.state == NodeState.Device ? 63 : 28;
			int leftMargin = 5;
			switch (this.state) {
				case NodeState.Category:
					// Keeps free everything from the arrow's left edge to the right border, plus 4
					// pixels.
					leftMargin = this.ClientRectangle.Width - this.arrowPicture.Left + 4;
					rightMargin = 26;
					break;
				case NodeState.Macro:
				case NodeState.RadialMenu:
					// Keeps the edit and delete buttons, from the edit button leftward edge to the
					// right border, clear of text.
					leftMargin = this.ClientRectangle.Width - this.editPicture.Left + 5;
					break;
				case NodeState.Text:
					rightMargin = leftMargin = 2;
					break;
			}

			Rectangle textRectangle = new Rectangle(this.ClientRectangle.Left + rightMargin, this.ClientRectangle.Top,
				this.ClientRectangle.Width - rightMargin - leftMargin, this.ClientRectangle.Height);
			if (this.Nodes.Count > 0) {
				e.Graphics.DrawLine(dividerPen, new Point(this.ClientRectangle.Left, this.ClientRectangle.Bottom - 1),
					new Point(this.ClientRectangle.Right, this.ClientRectangle.Bottom - 1));

				// Looks at the control 15 pixels above this row's top and 20 pixels in. If that is
				// a leaf row, a divider is also drawn across this row's top.
				Control childAfter = (Parent as CustomTreeView).GetChildAtPoint(Location + new Size(20, -15));
				if (childAfter != null && childAfter is CustomTreeNode && (childAfter as CustomTreeNode).Nodes.Count == 0) {
					e.Graphics.DrawLine(dividerPen, new Point(this.ClientRectangle.Left, this.ClientRectangle.Top),
						new Point(this.ClientRectangle.Right, this.ClientRectangle.Top));
				}
			}
			if (this.containsSelection || (this.state == NodeState.Category && this.isHovered)) {
				e.Graphics.DrawString(this.Text, new Font(this.Font, FontStyle.Bold), new SolidBrush(this.ForeColor), textRectangle,
							this.state == NodeState.Device ? deviceStringFormat : stringFormat);
			} else {
				e.Graphics.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), textRectangle,
							this.state == NodeState.Device ? deviceStringFormat : stringFormat);
			}
		}

		protected override void OnParentChanged(EventArgs e) {
			base.OnParentChanged(e);
			// The child collection follows this node to its new parent, which is null after
			// removal.
			this.Nodes.Owner = this.Parent;
			if(this.Parent != null) {
				this.Width = this.Parent.Width - this.level * 10;
			}
		}
		protected override void OnMouseClick(MouseEventArgs e) {
			base.OnMouseClick(e);
			if (e.Button != MouseButtons.Left) {
				return;
			}
			// A row with children toggles expansion; a leaf reports a plain selection instead.
			if (this.Nodes.Count > 0) {
				if (this.isExpanded) {
					CustomTreeNode.HideCollapsed(this.Nodes);
					// Hover images are used because the pointer is over the row when it is
					// clicked.
					this.arrowPicture.Image = Resource.SmartUI_Button_ArrowDown_hover;
					this.commandPicture.Image = Resource.folder_closed;
				} else {
					CustomTreeNode.ShowExpanded(this.Nodes);
					this.arrowPicture.Image = Resource.SmartUI_Button_ArrowUp_hover;
					this.commandPicture.Image = Resource.folder_open;
				}
				// Flips the field directly, so the IsExpanded setter's image updates do not run a
				// second time.
				this.isExpanded = !this.isExpanded;
				(this.Parent as CustomTreeView).ArrangeNodes();
				// After expanding, the view scrolls to show this row's top through the bottom of
				// its last visible descendant.
				if(this.isExpanded) {
					(this.Parent as CustomTreeView).ScrollExpandedContent(new ExpandEventArgs(this.Top, GetLastVisibleChildBottom(this.Nodes)));
				}
			} else {
				(this.Parent as CustomTreeView).SelectCommand(new CommandSelectEventArgs(this, CommandSelectEventArgs.CommandState.None));
			}
		}
		protected override void OnMouseEnter(EventArgs e) {
			base.OnMouseEnter(e);
			if (this.state == NodeState.Category) {
				this.arrowPicture.Image = this.isExpanded ? Resource.SmartUI_Button_ArrowUp_hover : Resource.SmartUI_Button_ArrowDown_hover;
			}
			this.isHovered = true;
			this.BackColor = hoverColor;
		}
		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);
			if (this.state == NodeState.Category) {
				// A selected category keeps the hover arrow after the pointer leaves.
				if (this.isSelected) {
					this.arrowPicture.Image = this.isExpanded ? Resource.SmartUI_Button_ArrowUp_hover : Resource.SmartUI_Button_ArrowDown_hover;
				} else {
					this.arrowPicture.Image = this.isExpanded ? Resource.SmartUI_Button_ArrowUp : Resource.SmartUI_Button_ArrowDown;
				}
			}
			this.isHovered = false;
			this.BackColor = this.isSelected ? activeColor : regularColor;
		}

		/// <summary>
		/// Keeps the buttons right-aligned with 7-pixel gaps and the icons at x=5, all vertically
		/// centered after each resize.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);
			if (this.arrowPicture != null) {
				this.arrowPicture.Left = this.ClientRectangle.Right - this.arrowPicture.Width - 7;
				this.arrowPicture.Top = this.ClientRectangle.Top + (this.ClientRectangle.Height - this.arrowPicture.Height) / 2;
			}
			if (this.deletePicture != null) {
				this.deletePicture.Left = this.ClientRectangle.Right - this.deletePicture.Width - 7;
				this.deletePicture.Top = this.ClientRectangle.Top + (this.ClientRectangle.Height - this.deletePicture.Height) / 2;
			}
			if (this.editPicture != null) {
				// Positioned from deletePicture's new Left, so deletePicture must be placed first.
				// Macro and RadialMenu rows create both pictures together.
				this.editPicture.Left = this.deletePicture.Left - this.editPicture.Width - 7;
				this.editPicture.Top = this.ClientRectangle.Top + (this.ClientRectangle.Height - this.editPicture.Height) / 2;
			}
			if (this.devicePicture != null) {
				this.devicePicture.Left = 5;
				this.devicePicture.Top = this.ClientRectangle.Top + (this.ClientRectangle.Height - this.devicePicture.Height) / 2;
			}
			if (this.commandPicture != null) {
				this.commandPicture.Left = 5;
				this.commandPicture.Top = this.ClientRectangle.Top + (this.ClientRectangle.Height - this.commandPicture.Height) / 2;
			}
		}

		/// <summary>
		/// Marks the given nodes hidden and descends into expanded branches. The CollapseHidden
		/// setter also propagates through expanded nodes.
		/// </summary>
		public static void HideCollapsed(CustomTreeNodeCollection Nodes) {
			foreach (CustomTreeNode node in Nodes) {
				node.CollapseHidden = true;
				if (node.Nodes.Count > 0 && node.isExpanded) {
					CustomTreeNode.HideCollapsed(node.Nodes);
				}
			}
		}

		/// <summary>
		/// Unhides the given nodes, descending only into expanded ones, so branches collapsed
		/// earlier stay hidden under an expanding parent.
		/// </summary>
		public static void ShowExpanded(CustomTreeNodeCollection Nodes) {
			foreach (CustomTreeNode node in Nodes) {
				node.CollapseHidden = false;
				if (node.Nodes.Count > 0 && node.isExpanded) {
					CustomTreeNode.ShowExpanded(node.Nodes);
				}
			}
		}

		/// <summary>
		/// Needs both ParentCollection and Parent set, since the node leaves its tree collection
		/// and its parent's control list.
		/// </summary>
		public void Remove() {
			this.ParentCollection.Remove(this);
			this.Parent.Controls.Remove(this);
		}

		#region accessors for hiding of nodes
		public bool FilterHidden {
			set {
				if (this.filterHidden != value) {
					this.filterHidden = value;
				}
			}
			get {
				return this.filterHidden;
			}
		}
		public bool CollapseHidden {
			set {
				// A change reaches children only through expanded nodes. Below a collapsed node,
				// the children keep the state they got when it collapsed.
				if (this.collapseHidden != value) {
					this.collapseHidden = value;
					if (this.isExpanded) {
						foreach (CustomTreeNode node in this.Nodes) {
							node.CollapseHidden = value;
						}
					}
				}
			}
			get {
				return this.collapseHidden;
			}
		}
		public bool Hidden {
			set {
				// Propagates through the whole subtree regardless of expansion, skipping nodes
				// that already hold the value.
				if (this.hidden != value) {
					this.hidden = value;
					foreach (CustomTreeNode node in this.Nodes) {
						node.Hidden = value;
					}
				}
			}
			get {
				return this.hidden;
			}
		}
		private bool m_readOnly = false;
		public bool ReadOnly {
			get {
				return m_readOnly;
			}
			set {
				m_readOnly = value;
				// Only RadialMenu rows show or hide their edit and delete buttons here.
				if (this.state == NodeState.RadialMenu) {
					this.editPicture.Visible = !m_readOnly;
					this.deletePicture.Visible = !m_readOnly;
				}
			}
		}
		#endregion

		public NodeState GetState() {
			return this.state;
		}

		/// <summary>
		/// Walks in collection order, keeping the bottom of the last visible entry. An expanded
		/// branch contributes its own last visible descendant instead. Returns 0 when no node is
		/// visible.
		/// </summary>
		public static int GetLastVisibleChildBottom(CustomTreeNodeCollection Nodes) {
			int res = 0;
			foreach (CustomTreeNode node in Nodes) {
				bool visible = !node.Hidden && !node.CollapseHidden && !node.FilterHidden;
				if (visible) {
					if (node.Nodes.Count > 0 && node.isExpanded) {
						res = GetLastVisibleChildBottom(node.Nodes);
					} else {
						res = node.Bottom;
					}
				}
			}
			return res;
		}
		/// <summary>
		/// Hover variants show while the row is selected or hovered; up means expanded and down
		/// means collapsed.
		/// </summary>
		private void CheckArrowImage() {
			if (this.isSelected || this.isHovered) {
				this.arrowPicture.Image = this.isExpanded ? Resource.SmartUI_Button_ArrowUp_hover : Resource.SmartUI_Button_ArrowDown_hover;
			} else {
				this.arrowPicture.Image = this.isExpanded ? Resource.SmartUI_Button_ArrowUp : Resource.SmartUI_Button_ArrowDown;
			}
		}

		private delegate System.Drawing.Image GetImage();
	}
}
