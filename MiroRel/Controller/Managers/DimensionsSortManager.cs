using MiroRel.Util;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace MiroRel.Controller.Managers
{
    /// <summary>
    /// Sorts a dimensions grid by one column at a time, as its sort menu asks: a column whose
    /// values are all numbers is sorted as numbers by the panel's logic, any other column by its
    /// text; no sorting hands the order back to the logic. The grid itself never sorts on a header
    /// click, as a click there selects the column.
    /// </summary>
    public class DimensionsSortManager
    {
        private DataGridView Grid { get; set; }

        private Action<bool?> Sort { get; set; }

        private Func<DataTable> Model { get; set; }

        private Action<bool?, string> SortAsNumber { get; set; }

        public DimensionsSortManager(DataGridView grid, Action<bool?> sort, Func<DataTable> model, Action<bool?, string> sortAsNumber)
        {
            this.Grid = grid;
            this.Sort = sort;
            this.Model = model;
            this.SortAsNumber = sortAsNumber;
        }

        /// <summary>
        /// Called each time the grid is bound again: the columns are sorted by this manager only,
        /// and the sort kept in the session preferences is applied to the new rows.
        /// </summary>
        public void Start()
        {
            foreach (DataGridViewColumn column in this.Grid.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.Programmatic;
            }

            var sorted = SessionManager.GetColumnSorted();
            if (!string.IsNullOrEmpty(sorted.ColumnName) && this.Grid.Columns.Contains(sorted.ColumnName))
            {
                this.SortColumn(this.Grid.Columns[sorted.ColumnName].Index, sorted.Sorting);
            }
        }

        public void SortColumn(int columnIndex, SortOrder sortMode)
        {
            DataGridViewColumn column = this.Grid.Columns[columnIndex];
            string columnName = column.DataPropertyName;
            bool? ascendent = sortMode == SortOrder.None ? (bool?)null : sortMode == SortOrder.Ascending;

            if (sortMode == SortOrder.None)
            {
                this.Sort(null);
            }
            else if (this.IsNumberColumn(columnName))
            {
                this.SortAsNumber(ascendent, columnName);
            }
            else
            {
                this.Model().DefaultView.Sort = string.Format("[{0}] {1}", columnName, sortMode == SortOrder.Ascending ? "ASC" : "DESC");
            }

            foreach (DataGridViewColumn other in this.Grid.Columns)
            {
                other.HeaderCell.SortGlyphDirection = SortOrder.None;
            }
            column.HeaderCell.SortGlyphDirection = sortMode;
        }

        /// <summary>
        /// A column is a number column when it has a value and every value it has reads as a
        /// number.
        /// </summary>
        private bool IsNumberColumn(string columnName)
        {
            var values = this.Model().Rows.Cast<DataRow>()
                .Select(row => Convert.ToString(row[columnName], CultureInfo.CurrentCulture))
                .Where(value => !string.IsNullOrEmpty(value))
                .ToList();

            return values.Count > 0 && values.All(value => decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out _));
        }
    }
}
