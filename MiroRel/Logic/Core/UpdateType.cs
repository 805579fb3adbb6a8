/*
 * Scope of an update, with explicit values from None as 0 to SelectedSnapshots as 4.
 */
namespace MiroRel.Logic.Core
{
    public enum UpdateType
    {
        None = 0,
        Workbook = 1,
        Sheet = 2,
        SelectedCells = 3,
        SelectedSnapshots = 4
    }
}
