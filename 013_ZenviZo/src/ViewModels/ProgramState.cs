/*
 * Names the program's stages, numbered implicitly from Initializing = 0 to Done = 4.
 */
namespace ZenviZo.ViewModels
{
    public enum ProgramState
    {
        Initializing,
        Ready,
        Updating,
        Pairing,
        Done
    }
}
