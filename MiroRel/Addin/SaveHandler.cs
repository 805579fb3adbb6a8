/*
 * Hands a workbook save straight to the injected save utility, passing the cancel flag by
 * reference so that any value the utility assigns reaches the caller.
 */
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;
using Microsoft.Office.Interop.Excel;

namespace MiroRel.Addin
{
    partial class SaveHandler : ISaveHandler
    {
        private IExcelSaveUtil SaveUtil { get; set; }

        public SaveHandler(IExcelSaveUtil saveUtil)
        {
            this.SaveUtil = saveUtil;
        }

        public void Handle(Workbook workbook, ref bool cancel)
        {
            this.SaveUtil.DefaultSaveExcel(workbook, ref cancel);
        }
    }
}
