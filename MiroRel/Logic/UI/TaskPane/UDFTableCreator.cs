namespace MiroRel.Logic.UI.TaskPane
{
    using System;
    using System.Linq;

    /// <summary>
    /// Builds the formula text of a selected block of a panel table, cell by cell, through the
    /// panel's own IUDFCreator. The block starts at view row indexRow; displayColumns[r, c] is the
    /// table column of the cell shown at row r, column c of the block, negative where no cell is
    /// selected, which leaves that entry empty.
    /// </summary>
    public class UDFTableCreator : IUDFTableCreator
    {
        private IUDFCreator Creator { get; set; }

        public UDFTableCreator(IUDFCreator creator)
        {
            this.Creator = creator;
        }

        public string[,] CreateUDFTable(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns)
        {
            return this.CreateUDFTable(indexRow, indexCol, numberRows, numberCols, displayColumns, null);
        }

        public string[,] CreateUDFTable(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns, bool[] hiddenCols)
        {
            var cols = Enumerable.Range(0, numberCols).Where(c => hiddenCols == null || !hiddenCols[c]).ToList();
            var table = new string[numberRows, cols.Count];
            for (int r = 0; r < numberRows; r++)
            {
                for (int c = 0; c < cols.Count; c++)
                {
                    int col = displayColumns[r, cols[c]];
                    table[r, c] = col < 0 ? null : this.Creator.CreateUDFFromCell(indexRow + r, col);
                }
            }
            return table;
        }

        /// <summary>
        /// Tab between cells and a line break between rows, as a sheet pastes text.
        /// </summary>
        public string CreateUDFTableAsString(int rowIndex, int colIndex, int rows, int cols, int[,] displayCols, bool[] hiddenCols)
        {
            var table = this.CreateUDFTable(rowIndex, colIndex, rows, cols, displayCols, hiddenCols);
            return string.Join(Environment.NewLine, Enumerable.Range(0, table.GetLength(0))
                .Select(r => string.Join("\t", Enumerable.Range(0, table.GetLength(1)).Select(c => table[r, c]))));
        }

        public string CreateUDFTableAsString(int rowIndex, int colIndex, int rows, int cols, int[,] displayCols)
        {
            return this.CreateUDFTableAsString(rowIndex, colIndex, rows, cols, displayCols, null);
        }

        public string CreateUDFFromCell(int indexCellRow, int indexCellCol)
        {
            return this.Creator.CreateUDFFromCell(indexCellRow, indexCellCol);
        }
    }
}
