namespace PWInspectorCOM
{
    /// <summary>
    /// The control field that CVChangeCtrlProperty changes; the values are those the debug
    /// console's menu offers (0: CharNo, 1: CharName, 2: Note).
    /// </summary>
    public enum CVProperty
    {
        CharNo = 0,
        CharName = 1,
        Note = 2
    }
}
