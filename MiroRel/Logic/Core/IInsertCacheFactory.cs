/*
 * Creates an IInsertCache bound to one workbook and one sheet.
 */
namespace MiroRel.Logic.Core
{
    public interface IInsertCacheFactory
    {
        IInsertCache Create(IReportWorkbook workbook, IReportSheet sheet);
    }
}
