/*
 * Command node for a packaged Windows app, whose hint is a shell:appsFolder path built from its
 * AppUserModelID.
 */
namespace BriteZa.SmartUi
{
    internal class WindowsAppCommandNode : CommandAttributeNode
    {
        public WindowsAppCommandNode() : base(NodeState.WindowsApp)
        {
        }

        public string AppUserModelID { get; set; }
        public override string Hint => Path;
        public string Path => $@"shell:appsFolder\{AppUserModelID}";
    }
}
