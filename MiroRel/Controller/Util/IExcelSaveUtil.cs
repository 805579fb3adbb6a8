/*
 * Declares Excel workbook save helpers that report their outcome to the caller through ref boolean
 * parameters.
 */
using Microsoft.Office.Interop.Excel;

namespace MiroRel.Controller.Util
{
    public interface IExcelSaveUtil
    {
        void DefaultSaveExcel( Workbook wb, ref bool cancel );

        void ShowUnsavedExcel( Workbook wb, ref bool result );
    }
}
