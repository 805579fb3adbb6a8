/*
 * Each call returns a new InsertCache bound to the given workbook and sheet, so each batch starts
 * with an empty table.
 */
namespace MiroRel.Logic.Core
{
    public class InsertCacheFactory : IInsertCacheFactory
    {
        public IInsertCache Create(IReportWorkbook workbook, IReportSheet sheet)
        {
            return new InsertCache(workbook, sheet);
        }
    }
}
