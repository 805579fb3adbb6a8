/*
 * Builds a report workbook from an Excel workbook, the application and the given ObmeVo.
 */
using Microsoft.Office.Interop.Excel;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Logic.Core
{
    [ExcludeFromCodeCoverage]
    public class ReportWorkbookFactory : IReportWorkbookFactory
    {
        public IReportWorkbook Create(Workbook book, Application app, ObmeVo obmeVo)
        {
            return new ReportWorkbook(book, app, obmeVo);
        }
    }
}
