namespace BriteZa.SmartUi
{
    /// <summary>
    /// Decimal key of the numpad; the name is what the Cfg XML holds.
    /// </summary>
    public enum NumericDecimalSeparator
    {
        SystemDefault,
        Dot,
        Comma
    }
}
