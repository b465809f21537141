/*
 * Borderless confirmation dialog: Delete returns OK, Cancel and the close button return Cancel;
 * the bool constructor picks the macro or radial-menu prompt, and mouse-downs go to BaseMouseDown.
 */
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public partial class DeleteMacroPanel : SingleBorderPanel
    {
        public DeleteMacroPanel()
        {
            InitializeComponent();
        }

        public DeleteMacroPanel(bool isMacro) : this()
        {
            label1.Text = isMacro ? EmbeddedResources.GetString("SureDeleteMacro") : EmbeddedResources.GetString("SureDeleteRadialMenu");
        }

        private void DeleteMacroPanel_MouseDown(object sender, MouseEventArgs e)
        {
            BaseMouseDown(sender, e);
        }
    }
}
