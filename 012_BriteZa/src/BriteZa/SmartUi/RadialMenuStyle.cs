namespace BriteZa.SmartUi
{
    /// <summary>
    /// The Style of a radial menu in the Menus XML; the name is what is written there.
    /// </summary>
    public enum RadialMenuStyle
    {
        FourButton,
        EightButton
    }
}
