/*
 * Copies a report sheet to the end of a target workbook, asynchronously, and returns the new
 * sheet.
 */
using System.Threading.Tasks;
using MiroRel.Logic.Core;

namespace MiroRel.Logic
{
    public interface ICopy
    {
        Task<IReportSheet> CopySheetAtTheEnd(IReportSheet activeSheet, IReportWorkbook workbookTarget);
    }
}
