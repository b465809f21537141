/*
 * Collects a profile name, an executable name and a template choice in a borderless dialog. Each
 * text box starts with a prompt and a Tag of false, and the first time it gains focus the prompt
 * is cleared and Tag becomes true. The name getters return null until that happens. Template
 * choices are loaded into a flyout tree through ProfileTemplates, the flyout opens when the
 * template button is clicked, and the selected node's name is stored in Template.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public partial class AddApplication : SingleBorderPanel
    {
        private readonly FlyoutForm templateProfileFlyout;

        public AddApplication()
        {
            InitializeComponent();
            // The flyout is created once, hidden and owned by this dialog, so every template click
            // reuses the same instance and its loaded nodes.
            templateProfileFlyout = new FlyoutForm
            {
                Owner = this,
                Visible = false
            };

            templateProfileFlyout.TreeView.NodeSelected += TemplateProfileFlyout_NodeSelected;
        }

        #region data properties
        public string ProfileName
        {
            get { return ((bool) ProfileNameText.Tag) ? ProfileNameText.Text : null; }
        }

        public string ExecutableName
        {
            get { return ((bool) ExecutableNameText.Tag) ? ExecutableNameText.Text : null; }
        }

        /// <summary>
        /// Holds the untranslated node name, not the translated text shown on the button, and stays
        /// null if no node is ever selected.
        /// </summary>
        public string Template { get; private set; }

        /// <summary>
        /// Each assignment replaces the tree contents, and a null list throws in the foreach. Nodes
        /// are sorted before ArrangeNodes so they are laid out in sorted order.
        /// </summary>
        public List<string> ProfileTemplates
        {
            set
            {
                var flyout = templateProfileFlyout;
                flyout.TreeView.Clear();
                foreach (string template in value)
                {
                    flyout.TreeView.Nodes.Add(new TextNode
                    {
                        Name = template,
                        Text = EmbeddedResources.Translate(template),
                        DescriptionText = template
                    });
                }
                flyout.TreeView.SortAll();
                // Tooltips need the flyout's window handle, so they are added now if it exists or
                // deferred until HandleCreated fires.
                if (flyout.IsHandleCreated)
                {
                    flyout.AddTooltips();
                }
                else
                {
                    flyout.HandleCreated += (s, e) => { flyout.AddTooltips(); };
                }
                flyout.TreeView.ArrangeNodes();
            }
        }

        #endregion data properties

        #region event handlers

        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void Default_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }

        private void TextBox_Enter(object sender, System.EventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox != null)
            {
                if (!(bool) textbox.Tag)
                {
                    textbox.Clear();
                    textbox.Tag = true;
                }
            }
        }

        private void MinimizeButton_Click(object sender, System.EventArgs e)
        {
            Minimize();
        }

        private void OKButton_Click(object sender, System.EventArgs e)
        {
            // Close ends the dialog, and the caller tells OK from Cancel by the DialogResult the
            // designer assigned to each button.
            Close();
        }

        private void TemplateText_Click(object sender, System.EventArgs e)
        {
            // Places the flyout 10 px right of the button and 13 px above its vertical centre.
            // With the designer layout (31, 301, 240x22) that is client point (281, 299), which is
            // then converted to screen coordinates and passed to MainPanel.CheckScreenEdges.
            var location = new Point(TemplateText.Right + 10, TemplateText.Top + (TemplateText.Height / 2) - 13);
            templateProfileFlyout.Location = MainPanel.CheckScreenEdges(PointToScreen(location), templateProfileFlyout.Size, this);
            templateProfileFlyout.Show(this);
        }

        private void TemplateProfileFlyout_NodeSelected(object sender, NodeSelectedEventArgs e)
        {
            templateProfileFlyout.Hide();
            TemplateText.Text = e.Node.Text;
            Template = e.Node.Name;
        }

        #endregion event handlers
    }
}
