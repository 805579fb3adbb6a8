/*
 * Wraps the Interop Excel Application together with add-in state. That state covers screen
 * updating, interactive and calculation mode, the active and last created IReportWorkbook, and the
 * list of loaded workbooks. Interop Workbooks are mapped to IReportWorkbook through load, unload,
 * update-active and find calls, using a replaceable factory. Events signal when a workbook is
 * removed or saved.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;

namespace MiroRel.Logic.Core
{
    public interface IObmeVo
    {
        bool ScreenUpdating { get; set; }
        bool InteractiveMode { get; set; }
        /// <summary>
        /// XlCalculation is the Interop enumeration of automatic, manual and semi-automatic
        /// calculation.
        /// </summary>
        XlCalculation CalculationMode { get; set; }
        IReportWorkbook ActiveWorkbook { get; set; }
        Application ExcelApp { get; }

        event EventHandler OnWorkbookRemoved;
        event EventHandler<IReportWorkbook> OnWorkbookSaved;

        /// <summary>
        /// Factory used to build IReportWorkbook instances; it is settable, so a different
        /// implementation can be supplied.
        /// </summary>
        IReportWorkbookFactory Factory { get; set; }
        IReportWorkbook LastWorkbookCreated { get; set; }
        List<IReportWorkbook> Workbooks { get; set; }

        void ClearSelection();
        IReportWorkbook CreateWorkbook();
        /// <summary>
        /// Both offsets default to 0; IReportWorkbook.InsertUDF has the same parameters but returns
        /// a Task.
        /// </summary>
        void InsertUDF(string udf, int deltaPosRow = 0, int deltaPosCol = 0);
        void LoadWorkbook(Microsoft.Office.Interop.Excel.Workbook book);
        void UnLoadWorkbook(Microsoft.Office.Interop.Excel.Workbook book);
        void UpdateActiveWorkbook(Microsoft.Office.Interop.Excel.Workbook wb);
        /// <summary>
        /// Returns the IReportWorkbook matching an Interop Workbook.
        /// </summary>
        IReportWorkbook FindWorkbook(Workbook wb);
        void ShowWaitCursor();
        void RestoreCursor();
    }
}
