/*
 * Base for grid logic that shows dimension rows in a panel and turns cells into UDF formulas.
 * Subclasses supply the rows and the UDF text for a given cell. This class forwards table
 * building, sorting, filtering and range insertion to an IDimensionsPanelLogic, which by default
 * is built with a UDFTableCreator given this instance. UpdateModel stores the given context,
 * clears the panel, loads the rows and rebuilds the table.
 */
namespace MiroRel.Logic.UI.Controls
{
    using MiroRel.Logic.Core;
    using MiroRel.Logic.Core.UDF;
    using MiroRel.Logic.UI.TaskPane;
    using PWInspector.Common.Models;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading.Tasks;

    public abstract class DimensionsGridLogic : LogicBase, IUDFCreator
    {
        protected abstract Task<List<DimensionRow>> GetRows();

        protected abstract string GetUDFFromTable(int indexRow, int indexCol);

        protected IUDFBuilder UDFBuilder { get; set; }

        public Context Context { get; set; }

        /// <summary>
        /// Reads always return the panel's current table, and assignments are ignored, so only the
        /// panel holds the data.
        /// </summary>
        public DataTable Model 
        { 
            get { return this.DimensionsPanel.DataTable; } 
            set { /* we do nothing when attribute is updated */ }
        }

        protected IDimensionsPanelLogic DimensionsPanel { get; set; }

        /// <summary>
        /// Both convenience constructors build the panel with a UDFTableCreator that receives this
        /// instance as its IUDFCreator.
        /// </summary>
        public DimensionsGridLogic() 
        {
            this.Init(
                new DimensionsPanelLogic(
                    ReportWorkbook,
                    new UDFTableCreator(
                        this)), 
                new UDFBuilder());
        }

        public DimensionsGridLogic(IReportWorkbook book) : base(book)
        {
            this.Init(
                new DimensionsPanelLogic(
                    ReportWorkbook,
                    new UDFTableCreator(
                        this)), 
                new UDFBuilder());
        }

        public DimensionsGridLogic(IReportWorkbook book, IDimensionsPanelLogic logic, IUDFBuilder builder) : base(book)
        {
            this.Init(logic, builder);
        }

        private void Init(IDimensionsPanelLogic logic, IUDFBuilder builder)
        {
            this.DimensionsPanel = logic;
            this.UDFBuilder = builder;
            // Context starts as a new instance and is replaced on each UpdateModel call.
            this.Context = new Context();
        }

        // esta función es asíncrona por la función GetAllControls que es asíncrona
        public async Task UpdateModel(string controlViewId, Context context)
        {
            // If loading rows or building the table fails, the panel is cleared again before
            // rethrowing, so a failed update leaves it empty. The new context stays assigned.
            try
            {
                Context = context;
                // Because the panel is cleared before the await, it stays empty while the rows
                // load.
                DimensionsPanel.ClearTable();
                var rows = await this.GetAllControls();
                DimensionsPanel.CreateTable(rows);
            }
            catch (Exception)
            {
                DimensionsPanel.ClearTable();
                throw;
            }
        }

        #region IUDFCreator Implementation

        public void Sort(bool? ascendent)
        {
            this.DimensionsPanel.Sort(ascendent);
        }

        public void SortAsNumber(bool? ascendent, string columnName)
        {
            this.DimensionsPanel.SortAsNumber(ascendent, columnName);
        }

        #endregion

        /// <summary>
        /// Public wrapper over the subclass's GetRows; UpdateModel loads its rows through it.
        /// </summary>
        public async Task<List<DimensionRow>> GetAllControls()
        {
            return await this.GetRows();
        }

        /// <summary>
        /// The row index comes before the column, here and in GetUDFFromTable.
        /// </summary>
        public string CreateUDFFromCell(int indexRow, int indexColumn)
        {
           return this.GetUDFFromTable(indexRow, indexColumn);
        }

        /// <summary>
        /// The display column map and hidden column flags go unchanged to the panel, which does the
        /// range work; the transposed variant below does the same.
        /// </summary>
        public async Task InsertUDFRangeAsync(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns, bool[] hiddenCols)
        {
            await this.DimensionsPanel.InsertUDFRangeAsync(indexRow, indexCol, numberRows, numberCols, displayColumns, hiddenCols);
        }

        public async Task InsertUDFRangeTransposedAsync(int indexRow, int indexCol, int numberRows, int numberCols, int[,] displayColumns, bool[] hiddenCols)
        {
            await this.DimensionsPanel.InsertUDFRangeTransposedAsync(indexRow, indexCol, numberRows, numberCols, displayColumns, hiddenCols);
        }

        public string CreateUDFRangeAsString(int rowIndex, int colIndex, int rows, int cols, int[,] displayCols, bool[] hiddenCols)
        {
            return this.DimensionsPanel.CreateUDFRangeAsString(rowIndex, colIndex, rows, cols, displayCols, hiddenCols);
        }

        /// <summary>
        /// Filtering and its reset act on the panel's table, which Model exposes.
        /// </summary>
        public void SetModelFilter(string txtInput)
        {
            this.DimensionsPanel.SetModelFilter(txtInput);
        }

        public void ResetDimensionsFilter()
        {
            this.DimensionsPanel.ResetFilter();
        }
    }
}
