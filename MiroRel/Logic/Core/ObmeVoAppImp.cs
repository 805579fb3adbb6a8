/*
 * Mirrors the workbooks of one Excel application in ObmeVo, driven by Excel's application and
 * workbook events. Construction hooks the application events and then loads every open workbook.
 * Each loaded workbook also gets sheet-activation, new-sheet and sheet-delete handlers that keep
 * its report in step. A close removes a workbook only when the save handler did not cancel it.
 * Finish detaches the application events and unloads every tracked workbook. Handlers that find no
 * report for a worksheet do nothing.
 */
using Microsoft.Office.Interop.Excel;
using MiroRel.Addin;
using MiroRel.Controller.Util;
using MiroRel.UI.Forms;
using MiroRel.UI.UI.Forms;
using System;
using System.Linq;

namespace MiroRel.Logic.Core
{
    public partial class ObmeVoAppImp
    {
        public IObmeVo ObmeVo { get; set; }
        public Application ExcelApp { get; set; }

        public event EventHandler<IReportWorkbook> OnWorkbookActivate;
        public event EventHandler<IReportWorkbook> OnWorkbookBeforeClose;
        public event EventHandler OnLoadWorkbook;

        private IGraphSheetWarning GraphWarning { get; set; }

        private ISaveHandler SaveHandler { get; set; }

        /// <summary>
        /// Tracks the workbooks of this Excel instance: those already open, then each one opened or
        /// created, from Excel's workbook events.
        /// </summary>
        public ObmeVoAppImp(Application app)
        {
            ExcelApp = app;
            ObmeVo = new ObmeVo(app);
            SaveHandler = new SaveHandler(new ExcelSaveUtil(new CustomDialog()));
            GraphWarning = new GraphSheetWarning(new ViewFactory());

            ExcelApp.WorkbookOpen += ExcelApp_WorkbookOpen;
            // A new workbook is loaded like an opened one, before Workbooks.Add returns, which
            // ObmeVo.CreateWorkbook relies on.
            ExcelApp.NewWorkbook += ExcelApp_WorkbookOpen;
            ExcelApp.WorkbookActivate += ExcelApp_WorkbookActivate;
            ExcelApp.WorkbookBeforeClose += ExcelApp_WorkbookBeforeClose;
            ExcelApp.WorkbookBeforeSave += ExcelApp_WorkbookBeforeSave;

            // Existing workbooks load after the handlers are attached. OnLoadWorkbook fires for
            // each one, but handlers attached to the new object later cannot see these first
            // loads.
            foreach (Workbook wb in ExcelApp.Workbooks)
            {
                AddWorkbook(wb);
            }
        }

        /// <summary>
        /// Stops following Excel's events.
        /// </summary>
        public void Finish()
        {
            ExcelApp.WorkbookOpen -= ExcelApp_WorkbookOpen;
            ExcelApp.NewWorkbook -= ExcelApp_WorkbookOpen;
            ExcelApp.WorkbookActivate -= ExcelApp_WorkbookActivate;
            ExcelApp.WorkbookBeforeClose -= ExcelApp_WorkbookBeforeClose;
            ExcelApp.WorkbookBeforeSave -= ExcelApp_WorkbookBeforeSave;

            // ToArray takes a copy, so the loop runs over a fixed set of reports while workbooks
            // are unloaded.
            foreach (IReportWorkbook report in ObmeVo.Workbooks.ToArray())
            {
                RemoveWorkbook(report.Workbook);
            }
        }

        private void AddWorkbook(Workbook wb)
        {
            // Loading comes first so that FindReportWorkbook on the next line can find the report.
            ObmeVo.LoadWorkbook(wb);
            // Excel raises no sheet activation for the sheet a workbook opens on.
            FindReportWorkbook(wb)?.UpdateActiveSheet();
            wb.SheetActivate += Wb_SheetActivate;
            wb.NewSheet += NewSheet;
            wb.SheetBeforeDelete += RemoveSheet;
            // This runs on every load, including each one in the constructor loop, so ObmeVo's
            // active workbook is refreshed after each load.
            UpdateActiveWorkbook();
            OnLoadWorkbook?.Invoke(this, EventArgs.Empty);
        }

        private void RemoveWorkbook(Workbook wb)
        {
            wb.SheetActivate -= Wb_SheetActivate;
            wb.NewSheet -= NewSheet;
            wb.SheetBeforeDelete -= RemoveSheet;
            ObmeVo.UnLoadWorkbook(wb);
        }

        public void UpdateActiveWorkbook()
        {
            // This is skipped when Excel has no active workbook, so ObmeVo keeps its previous one.
            if (ExcelApp.ActiveWorkbook != null)
            {
                ObmeVo.UpdateActiveWorkbook(ExcelApp.ActiveWorkbook);
            }
        }

        private void ExcelApp_WorkbookBeforeSave(Workbook wb, bool saveasUi, ref bool cancel)
        {
            IReportWorkbook report = FindReportWorkbook(wb);

            if (report != null)
            {
                // Writes the report's XML before Excel saves. cancel is left unchanged, so this
                // handler never stops the save.
                report.SaveXML();
            }
        }

        private void Wb_SheetActivate(object sh)
        {
            // Only worksheets update the report, so activating a chart sheet changes nothing.
            if (sh is Worksheet)
            {
                Worksheet sheet = (Worksheet)sh;
                Workbook wb = (Workbook)(sheet.Parent);
                IReportWorkbook report = FindReportWorkbook(wb);

                if (report != null)
                {
                    report.UpdateActiveSheet();
                }
            }
        }

        private void NewSheet(object sh)
        {
            if (sh is Worksheet)
            {
                Worksheet sheet = (Worksheet)sh;
                Workbook wb = (Workbook)(sheet.Parent);
                IReportWorkbook report = FindReportWorkbook(wb);

                if (report != null)
                {
                    report.LoadSheet(sheet);
                }
            }
            else if (sh is Chart)
            {
                Chart chart = (Chart)sh;
                Workbook wb = (Workbook)(chart.Parent);
                IReportWorkbook report = FindReportWorkbook(wb);

                GraphWarning.HandleWarning(report);
            }
        }

        private void RemoveSheet(object sh)
        {
            if (sh is Worksheet)
            {
                Worksheet sheet = (Worksheet)sh;
                Workbook wb = (Workbook)(sheet.Parent);
                IReportWorkbook report = FindReportWorkbook(wb);

                if (report != null)
                {
                    // The worksheet is unloaded before the chart sheets are verified, so the check
                    // sees the report without it.
                    report.UnloadSheet(sheet);
                    report.VerifyChartSheets();
                }
            }
        }

        /// <summary>
        /// This functions finds the report workbook and return the structure for further queries on the current selected elements.
        /// </summary>
        private IReportWorkbook FindReportWorkbook(Workbook wb)
        {
            return ObmeVo.FindWorkbook(wb);
        }

        private void ExcelApp_WorkbookOpen(Workbook wb)
        {
            AddWorkbook(wb);
        }

        private void ExcelApp_WorkbookBeforeClose(Workbook wb, ref bool cancel)
        {
            // The save handler can set cancel, and when the close is cancelled the workbook stays
            // tracked.
            SaveHandler.Handle(wb, ref cancel);
            
            if (!cancel)
            {
                // The report is found before RemoveWorkbook unloads it, so OnWorkbookBeforeClose
                // subscribers still receive it.
                IReportWorkbook report = FindReportWorkbook(wb);
                OnWorkbookBeforeClose?.Invoke(this, report);
                RemoveWorkbook(wb);
            }
        }

        private void ExcelApp_WorkbookActivate(Workbook wb)
        {
            ObmeVo.UpdateActiveWorkbook(wb);
            // The event carries ObmeVo's active workbook after the update, not a separate lookup
            // of wb.
            OnWorkbookActivate?.Invoke(this, ObmeVo.ActiveWorkbook);
        }
    }
}
