/*
 * Keeps a list of wrapper objects for open Excel workbooks, each built by a factory and bound to
 * one Excel application, and tracks which of them is active so that UDF insertion goes to it.
 * Callers load and unload wrappers as Excel workbooks open and close. CreateWorkbook expects a
 * wrapper to have been loaded while Excel adds the new workbook, and it checks this by the list
 * count. Save events from every wrapper are re-raised through one event, and cursor changes are
 * queued to run as macros. Two small data holders for progress and copy ranges follow.
 */
using MiroRel.Logic.Util;
using MiroRel.Logic.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ExcelDna.Integration;
using Timer = System.Timers.Timer;
using System.Threading;
using MiroRel.Util;

namespace MiroRel.Logic.Core
{
    public class ObmeVo : IObmeVo
    {
        public List<IReportWorkbook> Workbooks { get; set; }
        public IReportWorkbook ActiveWorkbook { get; set; }
        public Microsoft.Office.Interop.Excel.Application ExcelApp { get; private set; }
        public IReportWorkbookFactory Factory { get; set; }
        public IReportWorkbook LastWorkbookCreated { get; set; }

        /// <summary>
        /// Queues work to run later in Excel's macro context, which the cursor methods use instead
        /// of setting the cursor directly.
        /// </summary>
        private IExcelAsyncUtil ExcelAsyncUtil { get; set; }

        #region Properties

        public bool InteractiveMode
        {
            get { return this.ExcelApp.Interactive; }
            set { this.ExcelApp.Interactive = value; }
        }

        public bool ScreenUpdating
        {
            get { return this.ExcelApp.ScreenUpdating; }
            set { this.ExcelApp.ScreenUpdating = value; }
        }

        public Microsoft.Office.Interop.Excel.XlCalculation CalculationMode
        {
            get { return this.ExcelApp.Calculation; }
            set { this.ExcelApp.Calculation = value; }
        }
        #endregion

        public event EventHandler OnWorkbookRemoved;
        public event EventHandler<IReportWorkbook> OnWorkbookSaved;

        #region constructor
        public ObmeVo(Microsoft.Office.Interop.Excel.Application app)
        {
            this.ExcelApp = app;
            this.Workbooks = new List<IReportWorkbook>();
            this.Factory = new ReportWorkbookFactory();
            this.ExcelAsyncUtil = new ExcelAsyncUtilImp();
        }
        #endregion

        public static RLVersion GetAddinVersion()
        {
            return new RLVersion
            {
                Year = AddInVersion.Year,
                Major = AddInVersion.Major,
                Minor = AddInVersion.Minor,
                Build = AddInVersion.Build
            };
        }

        #region Workbook related functions
        #region Initialization
        public void LoadWorkbook(Microsoft.Office.Interop.Excel.Workbook book)
        {
            // Workbooks are matched by reference, so loading the same Excel workbook twice creates
            // only one wrapper. The preference calls below still run on every call, duplicates
            // included.
            if (this.Workbooks.FirstOrDefault(e => e.Workbook == book) == null)
            {
                // The factory receives this instance, so each wrapper can reach back into the
                // registry that owns it.
                var newRWB = this.Factory.Create(book, ExcelApp, this);
                // Load runs before the wrapper is added to the list, so an exception here leaves
                // the list and LastWorkbookCreated unchanged.
                newRWB.Load();
                this.Workbooks.Add(newRWB);
                // CreateWorkbook returns this value after Excel adds a workbook.
                this.LastWorkbookCreated = newRWB;
                // UnLoadWorkbook removes this handler again, so a closed workbook stops raising
                // save events through this registry.
                newRWB.OnWorkbookSaved += Wb_OnWorkbookSaved;
            }
            RLPreferencesHelper.VerifyPreferencesFile();
            RLPreferencesHelper.GetPreferences();
        }
        #endregion

        #region UnLoading
        public void UnLoadWorkbook(Microsoft.Office.Interop.Excel.Workbook book)
        {
            var wb = this.Workbooks.FirstOrDefault(e => e.Workbook == book);
            if (wb != null)
            {
                // The wrapper is removed and ActiveWorkbook is cleared before Disconnect, so
                // ActiveWorkbook never points at a removed wrapper. Listeners get a null
                // EventArgs.
                this.Workbooks.Remove(wb);
                if (this.ActiveWorkbook == wb)
                {
                    this.ActiveWorkbook = null;
                }
                wb.Disconnect();
                wb.OnWorkbookSaved -= Wb_OnWorkbookSaved;
                this.OnWorkbookRemoved?.Invoke(this, null);
            }
        }
        #endregion

        #region Creating a New Workbook
        public IReportWorkbook CreateWorkbook()
        {
            // For example, with 3 wrappers loaded the list must hold 4 once Workbooks.Add returns.
            // A count of 3 (nothing loaded) or 5 throws.
            var previousCount = this.Workbooks.Count();
            this.ExcelApp.Workbooks.Add();
            if (previousCount + 1 != this.Workbooks.Count())
            {
                throw new Exception("There was an error creating the new workbook");
            }
            return this.LastWorkbookCreated;
        }
        #endregion
        #endregion

        public void UpdateActiveWorkbook(Microsoft.Office.Interop.Excel.Workbook wb)
        {
            // A null or unregistered workbook leaves ActiveWorkbook as it was, rather than
            // clearing it.
            if (wb != null)
            {
                var findRL = this.Workbooks.FirstOrDefault(e => e.Workbook == wb);
                if (findRL != null)
                {
                    this.ActiveWorkbook = findRL;
                }
            }
        }

        public void InsertUDF(string udf, int deltaPosRow = 0, int deltaPosCol = 0)
        {
            // With no active workbook the call does nothing and reports nothing to the caller.
            if (this.ActiveWorkbook != null)
            {
                this.ActiveWorkbook.InsertUDF(udf, deltaPosRow, deltaPosCol);
            }
        }

        public void ClearSelection()
        {
            this.ExcelApp.CutCopyMode = Microsoft.Office.Interop.Excel.XlCutCopyMode.xlCopy;
        }

        public IReportWorkbook FindWorkbook(Microsoft.Office.Interop.Excel.Workbook wb)
        {
            return this.Workbooks.FirstOrDefault(e => e.Workbook == wb);
        }
        
        /// <summary>
        /// Shows wait cursor.
        /// </summary>
        public void ShowWaitCursor()
        {
            ExcelAsyncUtil.QueueAsMacro(() => { ExcelApp.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlWait; });
        }

        /// <summary>
        /// Restores the cursor.
        /// </summary>
        public void RestoreCursor()
        {
            ExcelAsyncUtil.QueueAsMacro(() => { ExcelApp.Cursor = Microsoft.Office.Interop.Excel.XlMousePointer.xlDefault; });
        }

        /// <summary>
        /// Re-raises a wrapper's save with this registry as the sender and the saved wrapper as the
        /// argument.
        /// </summary>
        private void Wb_OnWorkbookSaved(object sender, IReportWorkbook e)
        {
            this.OnWorkbookSaved?.Invoke(this, e);
        }
    }

    /// <summary>
    /// Holds the current index, the total and a piece identifier for progress updates.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class ProgressReport
    {
        public int IndexProgress { get; set; }
        public int TotalProgress { get; set; }
        public string PieceID { get; set; }
    }

    /// <summary>
    /// Pairs an origin range with a destination range for a copy.
    /// </summary>
    public class CopyData
    {
        public RangeSelection CellOrigin { get; set; }
        public RangeSelection CellDestiny { get; set; }

        public CopyData(RangeSelection cellOrigin, RangeSelection cellDestiny)
        {
            this.CellOrigin = cellOrigin;
            this.CellDestiny = cellDestiny;
        }
    }
}
