/*
 * Handles a warning for a given report workbook.
 */
namespace MiroRel.Logic.Core
{
    public interface IGraphSheetWarning
    {
        void HandleWarning(IReportWorkbook wb);
    }
}
