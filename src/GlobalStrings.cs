namespace sw_toolbox_base.Util
{
    /// <summary>
    /// Shared string constants of the toolbox base library. Only an alias in
    /// CustPropFlatTextBox.cs names it, and it takes no constant from it.
    /// </summary>
    public static class GlobalStrings
    {
    }
}
