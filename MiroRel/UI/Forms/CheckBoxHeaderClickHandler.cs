namespace MiroRel.UI.Forms
{
    /// <summary>
    /// Raised when the checkbox of a CheckBoxHeaderCell is clicked, with its new state.
    /// </summary>
    public delegate void CheckBoxHeaderClickHandler(CheckBoxHeaderCellEventArgs e);
}
