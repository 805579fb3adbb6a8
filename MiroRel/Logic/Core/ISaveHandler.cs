/*
 * Handles a workbook save, with cancel passed by reference so the handler can set it for the
 * caller.
 */
using Microsoft.Office.Interop.Excel;

namespace MiroRel.Logic.Core
{
    public interface ISaveHandler
    {
        void Handle(Workbook workbook, ref bool cancel);
    }
}
