namespace BriteZa.SmartUi
{
    /// <summary>
    /// What a node of the command tree stands for.
    /// </summary>
    public enum NodeState
    {
        Category,
        Folder,
        RegularCommand,
        AppExtCommand,
        NewCommand,
        Executable,
        WindowsApp,
        Macro,
        RadialMenu,
        Text
    }
}
