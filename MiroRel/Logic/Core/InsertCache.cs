/*
 * Collects formulas for one sheet and writes them to the sheet in a single UDF table insert.
 * AddFormula evaluates each formula into a cache entry registered with the workbook, then builds
 * its text and wraps it with AppendIfError using the computed value and any error. It then adds
 * the text to the table at the formula's cell. Insert places the table at its starting row and
 * column and waits for the workbook's pending cache entries to drain or time out.
 */
namespace MiroRel.Logic.Core
{
    using MiroRel.Logic.Undo;
    using MiroRel.Logic.Util;
    using System.Threading.Tasks;

    public class InsertCache : IInsertCache
    {
        private ICacheUtil CacheUtil { get; set; }

        private UDFTableCreatorHelper UDFTable { get; set; }

        private IReportWorkbook ReportWorkbook { get; set; }

        private IReportSheet ReportSheet { get; set; }

        private IFormulaString FormulaString { get; set; }

        public InsertCache(IReportWorkbook wb, IReportSheet sheet)
        {
            this.CacheUtil = new CacheUtil();
            this.UDFTable = new UDFTableCreatorHelper();
            this.ReportWorkbook = wb;
            this.ReportSheet = sheet;
            this.FormulaString = new FormulaString();
        }

        public async Task AddFormula(IFormula formula, int rowIndex, int colIndex, Polyworks.IInspectorClient client)
        {
            // CreateCacheData takes the column before the row, while this method takes the row
            // first.
            var data = await this.CacheUtil.CreateCacheData(this.ReportSheet, formula, colIndex, rowIndex, client);
            this.CacheUtil.AddCache(this.ReportWorkbook, data);
            var formulaStr = this.FormulaString.ToString(
                    formula,
                    new ConvertRangeToString(this.ReportSheet));
            formulaStr = this.FormulaString.AppendIfError(formulaStr, data.Value, data.LastError);
            this.UDFTable.Add(formulaStr, rowIndex, colIndex);
        }

        public int GetFormulasCount()
        {
            return UDFTable.GetFormulasCount();
        }

        public async Task Insert(bool calculateMergCells = false)
        {
            // With no formulas added, Insert returns without touching the sheet or waiting on the
            // cache.
            if(this.UDFTable.GetFormulasCount() <= 0)
            {
                return;
            }

            var udf = this.UDFTable.Create();
            var initRow = this.UDFTable.GetInitRowIndex();
            var initCol = this.UDFTable.GetInitColIndex();
            await this.ReportSheet.InsertUDFTableAsync(udf, initCol, initRow, calculateMergCells, InsertType.NormalInsert, "");
            await this.CacheUtil.WaitForCache(this.ReportWorkbook);
        }
    }
}
