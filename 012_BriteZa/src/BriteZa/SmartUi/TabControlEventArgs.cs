/*
 * Event delegate and arguments for TabControl.Selected. The arguments pass null to the WinForms
 * base and expose this library's TabPage through a new property.
 */
using System.Windows.Forms;

namespace BriteZa.SmartUi
{
    public delegate void TabControlEventHandler(object sender, TabControlEventArgs e);

    public class TabControlEventArgs : System.Windows.Forms.TabControlEventArgs
    {
        #region Data members

        private readonly TabPage? tabPage;

        #endregion Data members
        #region Constructors

        public TabControlEventArgs(TabPage? tabPage, int tabPageIndex, TabControlAction action)
            : base(null, tabPageIndex, action)
        {
            this.tabPage = tabPage;
        }

        #endregion Constructors
        #region Properties

        /// <summary>
        /// Hides the base TabPage, which is always null here because the base expects a
        /// System.Windows.Forms.TabPage.
        /// </summary>
        public new TabPage? TabPage => tabPage;

        #endregion Properties
    }
}
