/*
 * Builds, stores and waits on cached worksheet function data. CreateCacheData turns a formula at a
 * position on a report sheet into UDFData, which AddCache attaches to a workbook. SaveCache stores
 * a formula list for a sheet given either by id or by index. The two WaitForCache overloads cover
 * one workbook or a list of new workbooks.
 */
using MiroRel.Logic.Core.UDF;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface ICacheUtil
    {
        void AddCache(IReportWorkbook workbook, UDFData cacheData);
        /// <summary>
        /// Column index comes before row index here, the reverse of IInsertCache.AddFormula.
        /// </summary>
        Task<UDFData> CreateCacheData(IReportSheet report, IFormula f, int indexCol, int indexRow);
        /// <summary>
        /// Same as the overload above but with a caller-supplied IInspectorClient.
        /// </summary>
        Task<UDFData> CreateCacheData(IReportSheet report, IFormula f, int indexCol, int indexRow, IInspectorClient client);
        void SaveCache(IReportWorkbook wb, List<IFormula> formulas, string reportSheetId);
        void SaveCache(IReportWorkbook wb, List<IFormula> formulas, int sheetIndex);
        Task WaitForCache(IReportWorkbook book);
        Task WaitForCache(List<IReportWorkbook> newWorkbooks);
    }
}
