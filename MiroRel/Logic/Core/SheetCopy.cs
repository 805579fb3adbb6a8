using Microsoft.Office.Interop.Excel;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// Gives the rows of a copied sheet the heights of the origin's rows, which pasting cells
    /// does not carry over.
    /// </summary>
    public class SheetCopy : ISheetCopy
    {
        public void CopyRowsHeight(Worksheet origin, Worksheet destiny)
        {
            Range used = origin.UsedRange;
            int lastRow = used.Row + used.Rows.Count - 1;
            for (int row = 1; row <= lastRow; row++)
            {
                destiny.Cells[row, 1].RowHeight = origin.Cells[row, 1].RowHeight;
            }
        }
    }
}
