/*
 * Resolves an Excel caller to its report workbook by workbook name, and a sheet name to its report
 * sheet id after adding the workbook's missing sheets.
 */
using MiroRel.Logic.Core;
using System.Linq;

namespace MiroRel.Logic.Core.UDF
{
    public class ReportData : IReportData
    {
        public string FindMissingSheetId(string sheetNameMissing, IReportWorkbook workbook)
        {
            var wb = workbook;
            wb.AddMissingSheets();

            foreach (var sheet in wb.Sheets)
            {
                if (sheet.Name == sheetNameMissing)
                    return sheet.Id;
            }
            // No exact name match gives string.Empty.
            return string.Empty;
        }

        public string FindSheetId(string sheetName, IReportWorkbook workbook)
        {
            return this.FindMissingSheetId(sheetName, workbook);
        }

        public IReportWorkbook FindWorkbook(CallerData caller)
        {
            var workbook = ObmeVoApp.App.ActiveWorkbook;
            if (workbook.Workbook.Name != caller.WorkbookName)
                workbook = ObmeVoApp.App.Workbooks.FirstOrDefault(e => e.Workbook.Name == caller.WorkbookName);
            return workbook;
        }
    }
}
