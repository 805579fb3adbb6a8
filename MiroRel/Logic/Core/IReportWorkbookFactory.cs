/*
 * Creates an IReportWorkbook from an Interop Workbook and Application, taking the concrete ObmeVo
 * rather than IObmeVo.
 */
using Microsoft.Office.Interop.Excel;

namespace MiroRel.Logic.Core
{
    public interface IReportWorkbookFactory
    {
        IReportWorkbook Create(Workbook book, Application app, ObmeVo obmevo);
    }
}
