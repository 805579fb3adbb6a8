namespace MiroRel.Logic.UI.TaskPane
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    using LanroVel.Inspector;
    using MiroRel.Logic.Core;
    using MiroRel.Logic.Core.UDF;
    using MiroRel.Logic.UI.Controls;
    using MiroRel.Logic.Util;

    /// <summary>
    /// The table of a dimensions panel and what is inserted from it. Each column is named by the
    /// property id its values are read under (DimensionsHeaders, then one column per custom
    /// property, "CustomProperties.name") and captioned with its header; the row itself and its
    /// position in the table follow in the hidden columns ColNameDimension.InnerObject and Index.
    /// Values are kept as text, as the panel shows and filters them.
    /// </summary>
    public class DimensionsPanelLogic : LogicBase, IDimensionsPanelLogic
    {
        public DataTable DataTable { get; set; }

        private IUDFTableCreator UDFTable { get; set; }

        public DimensionsPanelLogic(IReportWorkbook book, IUDFTableCreator udfTable) : base(book)
        {
            this.DataTable = new DataTable();
            this.UDFTable = udfTable;
        }

        public void CreateTable(List<DimensionRow> rows)
        {
            this.ClearTable();

            var columns = DimensionsHeaders.CreateColumns();
            var custom = columns.Single(e => e.Id == "CustomProperties");
            columns.Remove(custom);
            // One column per custom property name, in the order the rows first name them.
            columns.AddRange(rows
                .Where(e => e.Dimension.CustomProperties != null)
                .SelectMany(e => e.Dimension.CustomProperties)
                .Select(e => custom.Id + "." + e.Name)
                .Distinct()
                .Select(e => new ColumnModel { Id = e, Name = e }));

            foreach (var column in columns)
            {
                this.DataTable.Columns.Add(new DataColumn(column.Id, typeof(string)) { Caption = column.Name });
            }
            this.DataTable.Columns.Add(ColNameDimension.InnerObject, typeof(DimensionRow));
            this.DataTable.Columns.Add(ColNameDimension.Index, typeof(int));

            int index = 0;
            foreach (var row in rows)
            {
                var newRow = this.DataTable.NewRow();
                foreach (var column in columns)
                {
                    newRow[column.Id] = Convert.ToString(UDFProperty.GetValue(column.Id, row.Dimension), CultureInfo.CurrentCulture);
                }
                newRow[ColNameDimension.InnerObject] = row;
                newRow[ColNameDimension.Index] = index++;
                this.DataTable.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Empties the table, its columns included, as each load may bring other custom properties.
        /// </summary>
        public void ClearTable()
        {
            this.DataTable.DefaultView.RowFilter = string.Empty;
            this.DataTable.DefaultView.Sort = string.Empty;
            this.DataTable.Rows.Clear();
            this.DataTable.Columns.Clear();
        }

        public string GetColumnTableId(string name)
        {
            return this.DataTable.Columns[name].ColumnName;
        }

        public string GetColumnTableId(int indexCol)
        {
            return this.DataTable.Columns[indexCol].ColumnName;
        }

        /// <summary>
        /// Sorts by the rows' position in the table; null gives the rows back their first order.
        /// </summary>
        public void Sort(bool? ascendent)
        {
            if (ascendent == null)
            {
                this.ClearSort();
                return;
            }
            this.DataTable.DefaultView.Sort = string.Format("[{0}] {1}", ColNameDimension.Index, ascendent.Value ? "ASC" : "DESC");
        }

        /// <summary>
        /// A view sorts text as text, so the rows themselves are put in the order of the values
        /// read as numbers; a value that is no number comes first when ascending.
        /// </summary>
        public void SortAsNumber(bool? ascendent, string columnName)
        {
            if (ascendent == null)
            {
                this.ClearSort();
                return;
            }
            Func<DataRow, decimal?> number = row =>
                decimal.TryParse(Convert.ToString(row[columnName], CultureInfo.CurrentCulture), NumberStyles.Any, CultureInfo.CurrentCulture, out decimal value) ? value : (decimal?)null;
            var rows = this.DataTable.Rows.Cast<DataRow>();
            this.Reorder(ascendent.Value ? rows.OrderBy(number) : rows.OrderByDescending(number));
        }

        public void ClearSort()
        {
            this.Reorder(this.DataTable.Rows.Cast<DataRow>().OrderBy(e => (int)e[ColNameDimension.Index]));
        }

        private void Reorder(IEnumerable<DataRow> order)
        {
            var values = order.Select(e => e.ItemArray).ToList();
            this.DataTable.DefaultView.Sort = string.Empty;
            this.DataTable.Rows.Clear();
            foreach (var row in values)
            {
                this.DataTable.Rows.Add(row);
            }
        }

        /// <summary>
        /// Keeps the rows where any shown column holds the text.
        /// </summary>
        public void SetModelFilter(string txtInput)
        {
            string text = PreviewFilterUtil.EscapeValues(txtInput.Trim(' '));
            this.DataTable.DefaultView.RowFilter = string.Join(" OR ", this.DataTable.Columns.Cast<DataColumn>()
                .Where(e => e.DataType == typeof(string))
                .Select(e => string.Format("[{0}] LIKE '%{1}%'", e.ColumnName, text)));
        }

        public void ResetFilter()
        {
            this.DataTable.DefaultView.RowFilter = string.Empty;
        }

        public async Task InsertUDF(int indexRow, int indexCol, int deltaPosRow = 0, int deltaPosCol = 0)
        {
            await this.ReportWorkbook.InsertUDF(this.UDFTable.CreateUDFFromCell(indexRow, indexCol), deltaPosRow, deltaPosCol);
        }

        public async Task InsertUDF(string udf)
        {
            await this.ReportWorkbook.InsertUDF(udf);
        }

        public async Task InsertUDFRangeAsync(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns, bool[] hiddencols)
        {
            var table = this.UDFTable.CreateUDFTable(indexRow, indexCol, numberRows, numberCols, displayColumns, hiddencols);
            await this.ReportWorkbook.InsertUDFTableAsync(new UDFTable(table.Length, table));
        }

        public async Task InsertUDFRangeTransposedAsync(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns, bool[] hiddencols)
        {
            var table = this.UDFTable.CreateUDFTable(indexRow, indexCol, numberRows, numberCols, displayColumns, hiddencols).Transpose();
            await this.ReportWorkbook.InsertUDFTableAsync(new UDFTable(table.Length, table));
        }

        public string CreateUDFRangeAsString(int rowIndex, int colIndex, int rows, int cols, int[,] displayCols, bool[] hiddenCols)
        {
            return this.UDFTable.CreateUDFTableAsString(rowIndex, colIndex, rows, cols, displayCols, hiddenCols);
        }
    }
}
