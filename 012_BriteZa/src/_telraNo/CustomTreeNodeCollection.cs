using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace _telraNo
{
    /// <summary>
    /// Collection of custom tree node.
    /// </summary>
    public class CustomTreeNodeCollection : List<CustomTreeNode>
    {
        /// <summary>
        /// Fixed at construction, so every node added through this collection gets the same level
        /// and indent.
        /// </summary>
        private readonly int level = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTreeNodeCollection"/> class.
        /// </summary>
        public CustomTreeNodeCollection() : this(0) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTreeNodeCollection"/> class.
        /// </summary>
        /// <param name="level">Level in radial menu tree.</param>
        public CustomTreeNodeCollection(int level)
        {
            this.level = level;
        }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        public Control Owner { get; set; }

        /// <summary>
        /// Adds the specified node.
        /// </summary>
        /// <param name="key">Name of node.</param>
        /// <param name="text">Text of node.</param>
        /// <param name="state">State of node.</param>
        /// <param name="deviceBitmap">Device bitmap. Only for node with <see cref="NodeState.Device"/> state.</param>
        /// <param name="sort">Sort order.</param>
        /// <returns>Added object.</returns>
        public CustomTreeNode Add(string key, string text, NodeState state, Bitmap deviceBitmap = null, string sort = "true")
        {
            CustomTreeNode node = new CustomTreeNode(state, level);
            node.Name = key;
            node.Text = text;
            node.SortCommand = sort;
            // Indent grows by 10 pixels per level, so a level 2 collection places its nodes at
            // Left 20.
            node.Left = level * 10;            
            // Directory rows are 31 pixels tall and every other kind starts at 24.
            int height = (state == NodeState.Directory) ? 31 : 24;
            // Device rows are the only ones that take the bitmap and they override the height to
            // 58, so deviceBitmap is ignored for other states.
            if (state == NodeState.Device)
            {
                node.devicePicture.Image = deviceBitmap;
                height = 58;
            }
            node.Height = height;
            // The node joins the list before its back reference is set, and duplicate keys are not
            // rejected.
            Add(node);
            node.ParentCollection = this;
            return node;
        }

        /// <summary>
        /// Determines whether this instance contains the object with key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns><c>true</c> if this instance contains the object with specified key; otherwise, <c>false</c>.</returns>
        public bool ContainsKey(string key)
        {
            // Matches on Name with an exact, case sensitive comparison.
            return Exists((node) => node.Name == key);
        }

        /// <summary>
        /// Gets <see cref="CustomTreeNode"/> with the specified key.
        /// </summary>
        public CustomTreeNode this[string key] => Find((node) => node.Name == key);
    }
}
