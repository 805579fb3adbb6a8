/*
 * Resolves report sheet ids from sheet names within a workbook, with a separate lookup for missing
 * sheets, and finds the workbook for calling cell data.
 */
using Microsoft.Office.Interop.Excel;

namespace MiroRel.Logic.Core.UDF
{
    public interface IReportData
    {
        string FindSheetId(string sheetName, IReportWorkbook workbook);

        string FindMissingSheetId(string sheetNameMissing, IReportWorkbook workbook);

        IReportWorkbook FindWorkbook(CallerData caller);
    }
}
