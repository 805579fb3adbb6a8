namespace MiroRel.UI.Forms
{
    /// <summary>
    /// State of a header checkbox. Unchecked and Checked are 0 and 1, so the state cast to int is
    /// the value of a checkbox cell.
    /// </summary>
    public enum CheckType
    {
        Unchecked,
        Checked,
        Indeterminate,
        CheckedDisabled
    }
}
