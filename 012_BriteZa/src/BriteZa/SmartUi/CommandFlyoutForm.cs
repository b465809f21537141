/*
 * Hosts a command tree whose contents depend on a configuration type and an action set. Setting
 * Configuration replaces the tree's profile inheritance list. FillFlyoutForm rebuilds the whole
 * tree for a configuration, while UpdateCommandsFromApplication swaps only the
 * application-specific commands for a new action set. Both hide the form while they work and add
 * tooltips immediately or once the window handle exists.
 */
using System.Drawing;
using System.Threading.Tasks;

namespace BriteZa.SmartUi
{
    internal class CommandFlyoutForm : FlyoutForm
    {
        private ConfigurationType buttonsConfiguration;

        public string ActionSet { get; private set; } = string.Empty;

        public CommandFlyoutForm()
        {
            // The command tree wraps the tree view provided by the base form.
            TreeView = new CommandTreeView(base.TreeView);
            FunctionSelection = true;
            Size = new Size(251, 322);
        }

        public ConfigurationType Configuration
        {
            get
            {
                return buttonsConfiguration;
            }
            set
            {
                buttonsConfiguration = value;
                // Every assignment, even of the same value, builds a new ProfileInheritanceList
                // that replaces the previous one.
                TreeView.XmlProfiles = new ProfileInheritanceList(value);
            }
        }

        public CommandTreeView TreeView { get; private set; }

        internal async Task FillFlyoutForm(ConfigurationType type, string actionSetId)
        {
            // cache actionset, so that it can be retrieved when the configuration type is switched
            if (!string.IsNullOrEmpty(actionSetId))
            {
                ActionSet = actionSetId;
            }
            else if (string.IsNullOrEmpty(ActionSet))
            {
                ActionSet = "Default";
            }

            Hide();
            SuspendLayout();
            Configuration = type;
            TreeView.Clear();
            // The Common configuration is left with a cleared tree. Other configurations get
            // running applications, default applications and profile commands, plus application
            // commands under Application.
            if (type != ConfigurationType.Common)
            {
                // Running applications load asynchronously while the synchronous additions
                // proceed, and are awaited before tooltips and sorting.
                var t = ButtonActionCollection.AddRunningApplicationsAsync(TreeView);
                ButtonActionCollection.AddDefaultApplications(TreeView, App.ViewModel.Associations);
                ButtonActionCollection.AddCommandsFromProfiles(TreeView);
                if (type == ConfigurationType.Application)
                {
                    ButtonActionCollection.AddCommandsFromApplication(TreeView, ActionSet);
                }
                await t;
                // if handle is present, then can immediately add descriptions
                if (IsHandleCreated)
                {
                    // Tooltips need a window handle; without one, they are added from the
                    // HandleCreated event.
                    AddTooltips();
                }
                else  // else do this as it's created "afterwards"
                {
                    HandleCreated += (s, e) =>
                    {
                        AddTooltips();
                    };
                }
                TreeView.SortAll();
                TreeView.ArrangeNodes();
            }
            ResumeLayout();
        }

        internal void UpdateCommandsFromApplication(string actionSetId)
        {
            ActionSet = actionSetId;
            Hide();
            SuspendLayout();
            // Application commands are removed under every configuration but added back only under
            // Application.
            ButtonActionCollection.RemoveCommandsFromApplication(TreeView);
            if (Configuration == ConfigurationType.Application)
            {
                ButtonActionCollection.AddCommandsFromApplication(TreeView, ActionSet);
                if (IsHandleCreated)
                {
                    AddTooltips();
                }
                else
                {
                    HandleCreated += (s, e) =>
                    {
                        AddTooltips();
                    };
                }
                TreeView.SortAll();
                TreeView.ArrangeNodes();
            }
            ResumeLayout();
        }
    }
}
