/*
 * Child list of a category header that keeps each member's horizontal indent and ParentCollection
 * link in step with that header. Add and Insert place a node Indent pixels right of the Parent,
 * and setting Parent re-indents the members already present. HideCollapsed and ShowExpanded set
 * CollapseHidden on each member, and Find(string) searches by name through nested categories.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public class CustomTreeNodeCollection : List<CustomTreeNode>
    {
        private CustomTreeNode parent;
        public Int32 Indent { get; } = 5;

        public CustomTreeNodeCollection()
            : base()
        {
        }

        public Control Owner { get; set; }
        public new CustomTreeNode Parent {
            get { return parent; }
            set
            {
                parent = value;
                if (value != null)
                {
                    foreach (var item in this)
                    {
                        item.Left = parent.Left + Indent;
                    }
                }
            }
        }

        public CustomTreeNode this[string key]
        {
            get { return base.Find(node => node.Name == key); }
        }

        /// <summary>
        /// Declared with new, so calls made through a plain List&lt;CustomTreeNode&gt; reference
        /// skip the indent and ParentCollection setup.
        /// </summary>
        public new void Add(CustomTreeNode item)
        {
            // With a parent at Left 10 a node gets 15; with no parent the sum is null and ??
            // yields 0.
            item.Left = Parent?.Left + Indent ?? 0;
            item.ParentCollection = this;
            base.Add(item);
        }

        public CustomTreeNode Find(string key)
        {
            return Find(this, key);
        }

        public void HideCollapsed()
        {
            foreach (CustomTreeNode node in this)
            {
                node.CollapseHidden = true;
            }
        }

        public new void Insert(int index, CustomTreeNode item)
        {
            item.Left = Parent?.Left + Indent ?? 0;
            item.ParentCollection = this;
            base.Insert(index, item);
        }

        public void ShowExpanded()
        {
            foreach (CustomTreeNode node in this)
            {
                node.CollapseHidden = false;
            }
        }

        /// <summary>
        /// Depth-first: each node is tested before its children, so the first match in list order
        /// wins; categories are reached through CategoryNode's implicit conversion to their child
        /// collection.
        /// </summary>
        private static CustomTreeNode Find(CustomTreeNodeCollection nodes, string name)
        {
            if (nodes != null)
            {
                foreach (var node in nodes)
                {
                    if (node.Name == name)
                    {
                        return node;
                    }

                    if (node is CategoryNode category && category.Count > 0)
                    {
                        var result = Find((CustomTreeNodeCollection)category, name);
                        if (result != null)
                        {
                            return result;
                        }
                    }
               }
            }
            return null;
        }
    }
}
