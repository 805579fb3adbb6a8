using System.Linq;
using System.Windows.Forms;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Reads the block of cells selected in a panel's grid, as the grid shows it: rows by their
    /// index, columns by their display position, so a column the user moved is read where it is
    /// shown.
    /// </summary>
    public class GridUtils
    {
        private DataGridView Grid { get; set; }

        public GridUtils(DataGridView grid)
        {
            this.Grid = grid;
        }

        /// <summary>
        /// Gives the bounds of the selection (inclusive; display positions for the columns), for
        /// each cell of that block the index of the grid column selected there or -1 where nothing
        /// is selected, and which columns of the block are hidden. With nothing selected the block
        /// is empty (right and bottom one less than left and top).
        /// </summary>
        public void GetSelectionLimits(out int leftColumn, out int topRow, out int rightColumn, out int bottomRow, out int[,] cellIndexes, out bool[] hiddenColumns)
        {
            var cells = this.Grid.SelectedCells.Cast<DataGridViewCell>().ToList();

            leftColumn = cells.Count == 0 ? 0 : cells.Min(c => c.OwningColumn.DisplayIndex);
            rightColumn = cells.Count == 0 ? -1 : cells.Max(c => c.OwningColumn.DisplayIndex);
            topRow = cells.Count == 0 ? 0 : cells.Min(c => c.RowIndex);
            bottomRow = cells.Count == 0 ? -1 : cells.Max(c => c.RowIndex);

            int rows = bottomRow - topRow + 1;
            int cols = rightColumn - leftColumn + 1;
            cellIndexes = new int[rows, cols];
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < cols; c++)
                {
                    cellIndexes[r, c] = -1;
                }
            }
            foreach (var cell in cells)
            {
                cellIndexes[cell.RowIndex - topRow, cell.OwningColumn.DisplayIndex - leftColumn] = cell.ColumnIndex;
            }

            hiddenColumns = new bool[cols];
            foreach (DataGridViewColumn column in this.Grid.Columns)
            {
                int position = column.DisplayIndex - leftColumn;
                if (position >= 0 && position < cols)
                {
                    hiddenColumns[position] = !column.Visible;
                }
            }
        }
    }
}
