using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI.TaskPane
{
    public interface IDimensionsPanelLogic
    {

        DataTable DataTable { get; set; }

        /// <summary>
        /// Builds the range formula text for a block of rows and columns; columns flagged in
        /// hiddenCols are left out.
        /// </summary>
        string CreateUDFRangeAsString(int rowIndex, int colIndex, int rows, int cols, int[,] displayCols, bool[] hiddenCols);

        string GetColumnTableId(string name);

        string GetColumnTableId(int indexCol);

        /// <summary>
        /// The delta arguments offset the target cell from the given row and column.
        /// </summary>
        Task InsertUDF(int indexRow, int indexCol, int deltaPosRow = 0, int deltaPosCol = 0);

        Task InsertUDF(string udf);

        /// <summary>
        /// Inserts a block of functions; each row of the table becomes a row on the sheet.
        /// </summary>
        Task InsertUDFRangeAsync(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns, bool[] hiddencols);

        /// <summary>
        /// Same as InsertUDFRangeAsync, with table rows laid out as sheet columns.
        /// </summary>
        Task InsertUDFRangeTransposedAsync(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns, bool[] hiddencols);

        void ClearSort();

        void ClearTable();

        void CreateTable(List<DimensionRow> rows);

        /// <summary>
        /// Resets the filter string for the model.
        /// </summary>
        void ResetFilter();

        /// <summary>
        /// Sets a filter for the data model.
        /// </summary>
        /// <param name="txtInput">Input to filter the data-model</param>
        void SetModelFilter(string txtInput);

        /// <summary>
        /// Creates a sort order against the logical column id.
        /// The ascendent/descendet can be optionally turned off by setting the
        /// ascendet = NULL.
        /// </summary>
        /// <param name="ascendent">Direction of the sort</param>
        void Sort(bool? ascendent);

        /// <summary>
        /// Same as Sort, except converts string to decimal before sorting.
        /// </summary>
        /// <param name="columnName">  The column name to sort ( measurement object, dimension...)</param>
        /// <param name="ascendent">direction of the sort</param>
        void SortAsNumber(bool? ascendent, string columnName);
    }
}
