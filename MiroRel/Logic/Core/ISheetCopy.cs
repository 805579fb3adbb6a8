/*
 * Copies row heights from one Interop Worksheet to another.
 */
using Microsoft.Office.Interop.Excel;

namespace MiroRel.Logic.Core
{
    public interface ISheetCopy
    {
        void CopyRowsHeight(Worksheet origin, Worksheet destiny);
    }
}
