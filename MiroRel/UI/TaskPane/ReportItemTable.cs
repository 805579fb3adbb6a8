/*
 * Shows a report item's table in a read-only grid and turns the selected cells into formulas.
 * LoadDisplayAsync unbinds the grid and passes the model refresh, with UpdateUI, to
 * TaskManager.Run. UpdateUI then binds the grid to Logic.Model on the control's thread. Both the
 * double-click and the Ctrl+C paths read the selection through GridUtils and pass Logic its top
 * row, left column, row count, column count and per-cell column indexes.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using MiroRel.Logic.UI;
using MiroRel.Util;
using PWInspector.Common.Models;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Task-pane panel that shows the table of the report item selected in the tree, as the
    /// report lays it out. A double-click inserts the selected cells as formulas at the active
    /// cell; Ctrl+C copies their formulas.
    /// </summary>
    public class ReportItemTable : UserControl, IViewTreeDisplay
    {
        private ReportItemTableLogic Logic { get; set; }

        private TaskManager TaskManager { get; set; }

        private GridUtils GridUtils { get; set; }

        private DataGridView dgReportTable;

        public ReportItemTable()
        {
            this.Dock = DockStyle.Fill;
            this.Logic = new ReportItemTableLogic();
            this.TaskManager = new TaskManager();

            this.dgReportTable = new DataGridView
            {
                Name = "dgReportTable",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToOrderColumns = false,
                ColumnHeadersVisible = false,
                RowHeadersVisible = false
            };
            this.dgReportTable.CellDoubleClick += this.DgReportTable_CellDoubleClick;
            this.dgReportTable.KeyDown += this.DgReportTable_KeyDown;
            this.Controls.Add(this.dgReportTable);
            // GridUtils keeps the grid it is given, so it can only be built once the grid exists.
            this.GridUtils = new GridUtils(this.dgReportTable);
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        public async Task LoadDisplayAsync(TreeNodeObj obj, Context ctx)
        {
            // Unbinds on the window thread, where the tree's selection calls this, so the grid is
            // not bound to the table while Logic.UpdateModel refills it on a worker thread.
            this.dgReportTable.DataSource = null;
            await this.TaskManager.Run(
                async () =>
                {
                    await this.Logic.UpdateModel(obj.Id, ctx);
                },
                this.UpdateUI);
        }

        public bool ShouldDisplay(TreeNodeObj obj)
        {
            return obj.Type == TreeNodeObj.TreeNodeType.ReportItemTable;
        }

        private void UpdateUI()
        {
            this.Invoke((Action)(() =>
            {
                // Clearing the source first makes the grid rebind and rebuild its columns even
                // when Model is the same object as before.
                this.dgReportTable.DataSource = null;
                this.dgReportTable.DataSource = this.Logic.Model;
                // The rows keep the report's order: the formulas address rows by their place.
                foreach (DataGridViewColumn column in this.dgReportTable.Columns)
                {
                    column.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }));
        }

        public async Task InsertAsync()
        {
            // For cells selected in rows 2 to 4 at display columns 1 and 2, this gives top 2, left
            // 1, 3 rows, 2 columns and a 3 by 2 index block, with -1 where a cell in the block is
            // not selected. With no selection, both counts are 0.
            this.GridUtils.GetSelectionLimits(out int leftColumn, out int topRow, out int rightColumn, out int bottomRow, out int[,] cellIndexes, out _);
            await this.Logic.InsertUDFRangeAsync(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1, cellIndexes);
        }

        /// <summary>
        /// The catch logs a failed insert, so an error from this async void handler does not escape
        /// the event.
        /// </summary>
        private async void DgReportTable_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // A row index of -1 is the header row, so a double-click there inserts nothing.
                if (e.RowIndex >= 0)
                {
                    await this.InsertAsync();
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error inserting UDFs of a report table", ex);
            }
        }

        private void DgReportTable_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.C && e.Modifiers == Keys.Control)
            {
                // Marking the key handled stops the grid's own Ctrl+C copy.
                e.Handled = true;
                this.GridUtils.GetSelectionLimits(out int leftColumn, out int topRow, out int rightColumn, out int bottomRow, out int[,] cellIndexes, out _);
                // The clipboard is cleared first, so when no formula text comes back it is left
                // empty rather than holding an older copy.
                Clipboard.Clear();
                string udfs = this.Logic.CreateUDFRangeAsString(topRow, leftColumn, bottomRow - topRow + 1, rightColumn - leftColumn + 1, cellIndexes);
                if (!string.IsNullOrEmpty(udfs))
                {
                    Clipboard.SetText(udfs);
                }
            }
        }
    }
}
