/*
 * Base for command rows in the tree that can show delete and edit icons at their right edge. Nodes
 * start read-only with no icons; the first time ReadOnly turns false the two pictures are built
 * once, and later changes only show or hide them. Editable and Deletable combine their own flags
 * with ReadOnly, so both icons stay hidden while ReadOnly is true. Clicking an icon reports this
 * node to the parent CustomTreeView as an Edit or Delete action, which assumes the node sits
 * directly in that view.
 */
using System;
using System.Windows.Forms;
using BriteZa.SmartUi.Properties;

namespace BriteZa.SmartUi
{
    abstract class CommandAttributeNode : CustomTreeNode
    {
        /// <summary>
        /// Both pictures stay null until ReadOnly is first cleared and are created together, so
        /// code that finds editPicture set can rely on deletePicture too.
        /// </summary>
        private PictureBox editPicture;
        private PictureBox deletePicture;
        private bool readOnly = true;
        private bool edit = true;
        private bool delete = true;

        public ConfigurationType Type { get; set; } = ConfigurationType.Common;

        protected CommandAttributeNode(NodeState type)
            : base(type)
        {
        }

        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                // Only a real change does anything; existing icons are re-shown or hidden from the
                // combined Editable and Deletable values.
                if (readOnly != value)
                {
                    readOnly = value;
                    if (editPicture != null)
                    {
                        editPicture.Visible = Editable;
                    }
                    if (deletePicture != null)
                    {
                        deletePicture.Visible = Deletable;
                    }
                    // Built once: the null test stops a second ReadOnly false from adding more
                    // controls or widening the text padding again.
                    if (!readOnly && editPicture == null)
                    {
                        editPicture = new PictureBox();
                        deletePicture = new PictureBox();
                        ((System.ComponentModel.ISupportInitialize)(editPicture)).BeginInit();
                        ((System.ComponentModel.ISupportInitialize)(deletePicture)).BeginInit();
                        // Layout is suspended while both pictures are set up and resumed once they
                        // are added.
                        SuspendLayout();

                        // Add delete image
                        deletePicture.Image = Resource.SmartUI_BTN_Delete;
                        deletePicture.MouseEnter += DeletePicture_MouseEnter;
                        deletePicture.MouseLeave += DeletePicture_MouseLeave;
                        deletePicture.MouseClick += Delete_MouseClick;
                        deletePicture.Visible = Deletable;
                        deletePicture.Size = Resource.SmartUI_BTN_Delete.Size;
                        deletePicture.Top = ClientRectangle.Top + ((ClientRectangle.Height - deletePicture.Height) / 2);
                        // Delete sits 7 pixels from the right edge and edit 7 pixels left of it,
                        // both vertically centered.
                        deletePicture.Left = ClientRectangle.Right - deletePicture.Width - 7;

                        // Add edit image
                        editPicture.Image = Resource.SmartUI_BTN_Edit;
                        editPicture.MouseEnter += EditPicture_MouseEnter;
                        editPicture.MouseLeave += EditPicture_MouseLeave;
                        editPicture.MouseClick += Edit_MouseClick;
                        editPicture.Size = Resource.SmartUI_BTN_Edit.Size;
                        editPicture.Top = ClientRectangle.Top + ((ClientRectangle.Height - editPicture.Height) / 2);
                        editPicture.Visible = Editable;
                        editPicture.Left = deletePicture.Left - editPicture.Width - 7;
                        // Reserves the width from the edit icon's left edge to the node's right
                        // edge in the text padding; e.g. width 300 with two 16-pixel icons gives
                        // delete Left 277, edit Left 254, and 46 more pixels.
                        TextPadding[3] += ClientRectangle.Width - editPicture.Left;

                        Controls.Add(editPicture);
                        Controls.Add(deletePicture);
                        ((System.ComponentModel.ISupportInitialize)(deletePicture)).EndInit();
                        ((System.ComponentModel.ISupportInitialize)(editPicture)).EndInit();
                        ResumeLayout(false);
                        PerformLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the combined value, but the setter stores only the raw flag: with ReadOnly true,
        /// setting Editable true still reads false, and the icon appears once ReadOnly is cleared.
        /// </summary>
        public bool Editable
        {
            get
            {
                return edit && !ReadOnly;
            }
            set
            {
                edit = value;
                if (editPicture != null)
                {
                    editPicture.Visible = Editable;
                }
            }
        }

        public bool Deletable
        {
            get
            {
                return delete && !ReadOnly;
            }
            set
            {
                delete = value;
                if (deletePicture != null)
                {
                    deletePicture.Visible = Deletable;
                }
            }
        }

        public XmlUserProfile Profile { get; set; }

        /// <summary>
        /// Re-pins both icons after a resize; the edit icon's position is taken from the delete
        /// icon's.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (deletePicture != null)
            {
                // Right justify delete image, vertically center it
                deletePicture.Left = ClientRectangle.Right - deletePicture.Width - 7;
                deletePicture.Top = ClientRectangle.Top + ((ClientRectangle.Height - deletePicture.Height) / 2);
            }

            if (editPicture != null)
            {
                // Right justify edit image, vertically center it
                editPicture.Left = deletePicture.Left - editPicture.Width - 7;
                editPicture.Top = ClientRectangle.Top + ((ClientRectangle.Height - editPicture.Height) / 2);
            }
        }

        /// <summary>
        /// Casts Parent to CustomTreeView, so the node must be a direct child of that view when an
        /// icon is clicked.
        /// </summary>
        protected void Delete_MouseClick(object sender, MouseEventArgs e)
        {
            ((CustomTreeView)Parent).OnNodeSelected(new NodeSelectedEventArgs(this, NodeSelectedEventArgs.NodeAction.Delete));
        }

        protected void Edit_MouseClick(object sender, MouseEventArgs e)
        {
            ((CustomTreeView)Parent).OnNodeSelected(new NodeSelectedEventArgs(this, NodeSelectedEventArgs.NodeAction.Edit));
        }

        /// <summary>
        /// Hover swaps the icon image and forwards to Child_MouseLeave so the row's hover handling
        /// also sees the pointer leave.
        /// </summary>
        private void DeletePicture_MouseLeave(object sender, EventArgs e)
        {
            deletePicture.Image = Resource.SmartUI_BTN_Delete;
            Child_MouseLeave(sender, e);
        }

        private void DeletePicture_MouseEnter(object sender, EventArgs e)
        {
            deletePicture.Image = Resource.SmartUI_BTN_Delete_hover;
            Child_MouseEnter(sender, e);
        }

        private void EditPicture_MouseLeave(object sender, EventArgs e)
        {
            editPicture.Image = Resource.SmartUI_BTN_Edit;
            Child_MouseLeave(sender, e);
        }

        private void EditPicture_MouseEnter(object sender, EventArgs e)
        {
            editPicture.Image = Resource.SmartUI_BTN_Edit_hover;
            Child_MouseEnter(sender, e);
        }
    }
}
