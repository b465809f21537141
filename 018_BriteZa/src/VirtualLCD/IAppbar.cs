using BriteZa.Win32;

namespace BriteZa.VirtualLCD
{
    /// <summary>A window docked as a shell app bar; told when the shell moves or resizes its bar.</summary>
    public interface IAppbar
    {
        void StateChanged(object sender, AppBarData state);
    }
}
