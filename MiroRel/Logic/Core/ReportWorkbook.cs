using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Excel = Microsoft.Office.Interop.Excel;
using LanroVel.Inspector;
using PWInspector.Common.Models;
using PWInspector.Common.Util;
using MiroRel.UI.Util;
using MiroRel.Util;
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using MiroRel.Logic.UI.Ribbon;
using MiroRel.Logic.Undo;
using MiroRel.Logic.IO;
using System.Threading.Tasks;
using MiroRel.Logic.Core.UDF;
using System.Threading;
using MiroRel.UI;
using MiroRel.Logic.Util;
using Log = MiroRel.Util.Log;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// Represents workbook with report items.
    /// </summary>
    public partial class ReportWorkbook : IReportWorkbook
    {
        /// <summary>
        /// Flag to skip the save project notification if it had
        /// benn triggered form an internal report link.
        /// </summary>
        public bool SkipNextSaveNotification { get; set; }

        /// <summary>        
        /// Report version of the addin before a migration.
        /// </summary>
        private RLVersion ReportVersionBeforeMigration { get; set; }
        /// <summary>
        /// Addin version in report/>
        /// </summary>
        public RLVersion ReportVersion { get; set; }
        /// <summary>
        /// Excel asynchronous task runner. Used to call Excel operations outside the Main Thread.
        /// </summary>
        public IExcelTask ExcelTask { get; set; }
        /// <summary>
        /// Gets or sets ribbon state.
        /// </summary>
        public RibbonWorkbook RibbonState { get; set; }
        /// <summary>
        /// Gets or sets the Undo Manager.
        /// </summary>
        public IRLUndoManager RLUndoManager { get; set; }
        /// <summary>
        /// Gets or sets the excel Workbook
        /// </summary>
        public Excel.Workbook Workbook { get; set; }
        /// <summary>
        /// Gets or sets exist chart sheets
        /// </summary>
        public bool ExistsChartSheets { get; set; }
        /// <summary>
        /// Last active sheet.
        /// </summary>
        public IReportSheet ActiveSheet { get; set; }
        /// <summary>
        /// List with sheets managed.
        /// </summary>
        public List<IReportSheet> Sheets { get; set; }
        /// <summary>
        /// Setter / Getter Context WorkBook.
        /// </summary>
        public WorkbookContext Context { get; private set; }
        /// <summary>
        /// Excel APP.
        /// </summary>
        public Excel.Application ExcelApp { get; set; }
        /// <summary>
        /// Getter and Private setter for the data source.
        /// </summary>
        public IPolyworksDataSource DataSource { get; private set; }
        /// <summary>
        /// Setter/getter interface sheet for create.
        /// </summary>
        public IReportSheetFactory SheetFactory { get; set; }
        /// <summary>
        /// Gets or sets list with snaps.
        /// </summary>
        public List<PWSnap> ListSnap { get => GetWorkbookSnapshots(); private set { } }
        /// <summary>
        /// Gets or sets UDF object
        /// </summary>
        public IInspectorUDF UDF { get; set; }
        /// <summary>
        /// Gets or sets the Update object
        /// </summary>
        public IFormulaUpdate Update { get; set; }
        /// <summary>
        /// Getter from the current path.
        /// </summary>
        public string Path { get => Workbook.Path; private set { } }
        /// <summary>
        /// Getter from the default path.
        /// </summary>
        public string DefaultPath { get => ExcelApp.DefaultFilePath; private set { } }
        /// <summary>
        /// Property used to know if has been connected to PolyworksInspector
        /// </summary>
        public bool IsConnected { get; private set; }
        /// <summary>
        /// Flag used to disable the polyworks notifications.
        /// Used when Excel is running and recalculating the formulas.
        /// </summary>
        /// <value>true to disable the notifications, false otherwise.</value>
        public bool DisableNotifications { get; set; }
        /// <summary>
        /// Flag for deciding whether to use UDFError's Empty value applied to Formulas in the worksheet
        /// or to use InvalidOperation flag in case of pending formula based on the Policy's ActivityType.
        /// In the case of V5 ActivityType, Empty flag will be used instead of InvalidOperation.
        /// </summary>
        public bool VerifyPendingUDFs { get; set; }
        /// <summary>
        /// Workbook project data associated to the Excel workbook.
        /// </summary>
        public PWProjectData ProjectData { get; set; }
        /// <summary>
        /// PWWorkspace associated to the Excel workbook.
        /// </summary>
        public List<PWWorkspace> ReportSources { get; set; }
        /// <summary>
        /// Report Xml to write and read report data
        /// </summary>
        public IReportIO ReportXML { get; set; }
        /// <summary>
        /// Gets or sets the Workbook Context Updater
        /// </summary>
        public IWorkbookContextUpdater ContextUpdater { get; set; }
        /// <summary>
        /// Event raised when the treeview has to be updated.
        /// </summary>
        public event EventHandler OnRefreshTreeview;
        /// <summary>
        /// Event raised when the after the treeview has been updated
        /// </summary>
        public event EventHandler AfterRefreshTreeview;
        /// <summary>
        /// Event raised when a throw tooltip must be raised.
        /// </summary>
        public event EventHandler<ToolTipEventArgs> OnShowTooltipError;
        /// <summary>
        /// Event raised when a save of a project has occured.
        /// </summary>
        public event EventHandler<UpdatedProject> OnInspectorSave;
        /// <summary>
        /// Gets or sets the last ReportSheet inserted into the context cache.
        /// </summary>
        /// <value>The last ReportSheet inserted into the context cache.</value>
        private IReportSheet LastSheetAdded { get; set; }
        /// <summary>
        /// Returns true if the ReportWorkbook has skipped the migration and it is still not migrated,
        /// false otherwise.
        /// </summary>
        public bool SkipMigrationFlag { get; set; }
        /// <summary>
        /// Returns true if the ReportWorkbook has pieces out of range, false otherwise.
        /// </summary>
        public bool PiecesOutOfRange { get; set; }
        /// <summary>
        /// Flag to skip the update when the piece has been changed.
        /// </summary>
        public bool SkipNextUpdateOnPieceChange { get; set; }
        /// <summary>
        /// Elapsed time control from the last action.
        /// </summary>
        private ElapsedTime ElapsedTime { get; set; }
        /// <summary>
        /// Event raised when a workbook save event has raised.
        /// </summary>
        public event EventHandler<IReportWorkbook> OnWorkbookSaved;
        /// <summary>
        /// Event raised when an element will be inserted into an excel worksheet
        /// </summary>
        public event EventHandler<BeforeInsertEventData> BeforeInsert;

        /// <summary>
        /// Flag to control if the registration process has finished (time consuming and asynchronous).
        /// </summary>
        private bool RegistrationFinished { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ws">Excel Worksheet.</param>
        /// <param name="app">Excel Application.</param>
        /// <param name="obmeVo">The obmevo associated with this workbook.</param>
        [ExcludeFromCodeCoverage]
        public ReportWorkbook(Excel.Workbook ws, Excel.Application app, IObmeVo obmeVo)
        {
            // Wraps the obmevo in a PendingRegistration and passes a null first argument to
            // InspectorUDF; the workbook's own UDF object is built here rather than injected.
            Init(ws, app, new InspectorUDF(null, new PendingRegistration(obmeVo)));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ws">Excel Worksheet.</param>
        /// <param name="app">Excel Application.</param>
        /// <param name="udf"></param>
        public ReportWorkbook(Excel.Workbook ws, Excel.Application app, IInspectorUDF udf)
        {
            // Entry point that takes a ready UDF object, so callers can supply their own
            // implementation of IInspectorUDF.
            Init(ws, app, udf);
        }

        /// <summary>
        /// Sets up the workbook's sheets, report data, update and registration handling. Not
        /// connected yet: pending formulas are registered on the first connection.
        /// </summary>
        private void Init(Excel.Workbook ws, Excel.Application app, IInspectorUDF udf)
        {
            Workbook = ws;
            ExcelApp = app;
            UDF = udf;
            Sheets = new List<IReportSheet>();
            SheetFactory = new ReportSheetFactory();
            ReportXML = new ReportIO(ws);
            ContextUpdater = new WorkbookContextUpdater();
            Update = new FormulaUpdate(new InspectorPieceController(udf.InspectorCached), new IFErrorMacro(this));
            RibbonState = new RibbonWorkbook();
            ExcelTask = new ExcelTask();
            ElapsedTime = new ElapsedTime(1000);
            ReportSources = new List<PWWorkspace>();
            ProjectData = new PWProjectData();
            VerifyPendingUDFs = true;

            UDF.OnRegistration += UDF_OnRegistration;
            UDF.OnUnRegistration += UDF_OnUnRegistration;
            Workbook.AfterSave += Ws_AfterSave;
        }

        /// <summary>
        /// Load new excel worksheet.
        /// </summary>
        /// <param name="sh">Excel worksheet.</param>
        /// <returns>New managed worksheet.</returns>
        public IReportSheet LoadSheet(Excel.Worksheet sh)
        {
            Excel.Worksheet wsheet = sh;

            // Sheets are matched by Worksheet reference, so loading the same worksheet twice
            // returns the existing container instead of adding a duplicate.
            IReportSheet container = Sheets.FirstOrDefault(e => e.Worksheet == wsheet);
            if (container == null)
            {
                container = SheetFactory.Create(wsheet, DataSource, ExcelApp);
                Sheets.Add(container);
                // LastSheetAdded is set only when a new container is created; CreateSheet depends
                // on this to find the sheet that Excel just added.
                LastSheetAdded = container;
            }
            // Removing each handler before adding it keeps exactly one subscription per event,
            // even when LoadSheet runs again for a sheet that is already managed.
            container.BeforeInsert -= NotifyBeforeInsert;
            container.BeforeInsert += NotifyBeforeInsert;

            container.BeforeUDFTableInsert -= BeforeUDFTableInserted;
            container.BeforeUDFTableInsert += BeforeUDFTableInserted;

            container.AfterUDFTableInsert -= AfterUDFTableInserted;
            container.AfterUDFTableInsert += AfterUDFTableInserted;

            return container;
        }

        /// <summary>
        /// Remove the managed sheet.
        /// </summary>
        /// <param name="sh">managed sheet</param>
        public void UnloadSheet(Excel.Worksheet sh)
        {
            var wsheet = sh;

            var container = Sheets.FirstOrDefault(e => e.Worksheet == wsheet);
            if (container != null)
            {
                // BeforeInsert is not unsubscribed here, only the two UDF table events are.
                container.BeforeUDFTableInsert -= BeforeUDFTableInserted;
                container.AfterUDFTableInsert -= AfterUDFTableInserted;
                Sheets.Remove(container);
            }
        }

        /// <summary>
        /// Save the project in XML format into project.xml.
        /// </summary>
        public void SaveXML()
        {
            // Every exception from the update or the write is swallowed, so a failed save of the
            // report data leaves no trace for the caller.
            try
            {
                // Project data is refreshed only when at least one source is registered; otherwise
                // the previously read ProjectData is written unchanged.
                if (ReportSources.Count() > 0)
                {
                    UpdateProjectData();
                }
                WriteXML();
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Update construction of the current worksheet
        /// </summary>
        public void UpdateActiveSheet()
        {
            // Chart sheets fail the Worksheet test and leave ActiveSheet unchanged.
            if (Workbook.ActiveSheet != null && Workbook.ActiveSheet is Excel.Worksheet)
            {
                var wsheet = Workbook.ActiveSheet as Excel.Worksheet;
                // if sheet is not loaded and is a worksheet, then load it.            
                if (wsheet != null && !ExistsSheet(wsheet))
                {
                    LoadSheet(wsheet);
                }

                UpdateActiveSheet((Excel.Worksheet)Workbook.ActiveSheet);
            }
        }

        /// <summary>
        /// Close the elements
        /// </summary>
        /// <param name="saveChanges">true, to save the file on close, false otherwise</param>
        public void Close(bool saveChanges = false)
        {
            Workbook.Close(saveChanges);
        }

        /// <summary>
        /// Verifies if the workbook contains chart sheets.
        /// </summary>
        public void VerifyChartSheets()
        {
            bool existsChart = false;
            // The loop does not stop at the first chart, so it visits every sheet; the result is
            // the same either way.
            foreach (object item in Workbook.Sheets)
            {
                if (item is Excel.Chart)
                {
                    existsChart = true;
                }
            }

            if (existsChart)
            {
                Log.LogEntry(LoggingLevelType.Warning, "This Workbook contains a Chart Sheet.");
            }

            ExistsChartSheets = existsChart;
        }

        /// <summary>
        /// Loads the report saved project data.
        /// </summary>
        public void Load()
        {
            // Sheets must be loaded before ReadXML, because ReadXML associates the saved snapshots
            // with the managed sheets.
            foreach (object item in Workbook.Sheets)
            {
                Excel.Worksheet sheet = item as Excel.Worksheet;
                if (sheet != null)
                {
                    LoadSheet(sheet);
                }
            }

            VerifyChartSheets();

            ReportXmlData reportXmlData = ReadXML();
            // Both fields start from the saved version; ReportVersionBeforeMigration keeps that
            // value even after ReportVersion is replaced below.
            ReportVersion = reportXmlData.AddinVersion;
            ReportVersionBeforeMigration = reportXmlData.AddinVersion;

            // A report with no saved version, such as a new workbook, is stamped with the running
            // add-in version.
            if (ReportVersion == null)
            {
                ReportVersion = ObmeVo.GetAddinVersion();
            }

            RLVersion version = ObmeVo.GetAddinVersion();
            if (version != null)
            {
                // The log version is built as Year.Major.Minor.Build, for example 2023.1.2.45.
                Log.SetVersion(version.Year + "." + version.Major + "." + version.Minor + "." + version.Build);
            }
        }

        /// <summary>
        /// Register pending UDFs only when workbook was last opened (just once after Init).
        /// </summary>
        public async Task RegisterPendingUDF()
        {
            try
            {
                // Pending formulas are registered only on the first connection after opening; the
                // flag is cleared below so later connections skip this step.
                if (VerifyPendingUDFs == true)
                {
                    var time = new Stopwatch();
                    time.Start();
                    List<PendingFormula> lFormula = FindPendingFormulas();

                    // Change listeners are attached before registration starts, so every cell
                    // Excel recalculates during registration is reported to the UDF.
                    StartRegistrationOnChange();
                    await UDF.RegisterPendingUDF(lFormula, new IfErrorCreator());
                    time.Stop();
                }

                // These two flags are set only when no exception is thrown; if registration fails,
                // VerifyPendingUDFs stays true and the next Connect tries again.
                RegistrationFinished = true;
                VerifyPendingUDFs = false;
            }
            catch (Exception e)
            {
                Log.LogEntry(e);
            }
            finally
            {
                // Listeners are removed in finally so that an exception cannot leave the sheets
                // reporting changes after registration ends.
                StopRegistrationOnChange();
            }
        }

        /// <summary>
        /// Method to start listening for change events in the workbook's sheets cells.
        /// </summary>
        private void StartRegistrationOnChange()
        {
            foreach (IReportSheet sheet in Sheets)
            {
                sheet.OnChange += Sheet_OnChange;
            }
        }

        /// <summary>
        /// Method to cease listening for change events in the workbook's sheets cells.
        /// </summary>
        private void StopRegistrationOnChange()
        {
            foreach (IReportSheet sheet in Sheets)
            {
                sheet.OnChange -= Sheet_OnChange;
            }
        }

        /// <summary>
        /// Event handler method for the change event from every worksheets in the workbook.
        /// </summary>
        /// <param name="sender">IReportSheet from which the cell was modified</param>
        /// <param name="e">Information of the modified cell(s)</param>
        private void Sheet_OnChange(object sender, RangeSelection e)
        {
            // The sender must be an IReportSheet; any other sender throws a NullReferenceException
            // here.
            string sheetId = (sender as IReportSheet).Id;

            int cols = e.Cols;
            int rows = e.Rows;
            int indexFirstRow = e.IndexFirstRow;
            int indexFirstColumn = e.IndexFirstColumn;

            // Every cell of the changed block is reported. For example, a 2x3 change at row 4,
            // column 1 sends 6 notifications, rows 4 to 5 and columns 1 to 3.
            for (var j = 0; j < cols; j++)
            {
                for (var i = 0; i < rows; i++)
                {
                    UDF.NotifyRegistrationCellExecuted(sheetId, indexFirstRow + i, indexFirstColumn + j);
                }
            }
        }

        /// <summary>
        /// Verifies if exists a formula into the sheets evaluating with a function.
        /// </summary>
        /// <param name="selector">Function to evaluate.</param>
        /// <returns>True is exists any formula.</returns>
        public bool ExistsFormula(Func<string, bool> selector)
        {
            foreach (IReportSheet obj in Sheets)
            {
                if (obj.ExistsFormula(selector))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Find pending formulas
        /// </summary>
        /// <returns>List with pending UDfs.</returns>
        public List<PendingFormula> FindPendingFormulas()
        {
            List<PendingFormula> list = new List<PendingFormula>();
            foreach (IReportSheet sheet in Sheets)
            {
                List<PendingFormula> pendingFormulas = sheet.FindPendingFormulas();
                list.AddRange(pendingFormulas);
            }

            return list;
        }

        /// <summary>
        /// Get report formulas
        /// </summary>
        /// <returns>List with formuals.</returns>
        public List<IFormula> GetFormulas()
        {
            List<IFormula> list = new List<IFormula>();
            foreach (IReportSheet sheet in Sheets)
            {
                list.AddRange(sheet.GetFormulas());
            }

            return list;
        }

        /// <summary>
        /// Get formulas from current sheet
        /// </summary>
        /// <returns>List with formulas of the current sheet</returns>
        public List<IFormula> GetCurrentSheetFormulas()
        {
            if (ActiveSheet == null)
            {
                return new List<IFormula>();
            }

            return ActiveSheet.GetFormulas();
        }

        /// <summary>
        /// Gets a list with the formulas currently selected in the active sheet.
        /// </summary>
        /// <returns>List of selected IFormulas</returns>
        public List<IFormula> GetSelectedFormulas()
        {
            List<IFormula> lFormulas = new List<IFormula>();

            // When the selection is not a range, such as a picture, the result is an empty list.
            if (ExcelApp.Selection is Excel.Range)
            {
                Excel.Range xlRange = ExcelApp.Selection;
                // Excel's 1-based row and column become 0-based inclusive bounds. For example,
                // selecting B3:D4 gives columns 1 to 3 and rows 2 to 3.
                RangeSelection range = new RangeSelection
                {
                    IndexFirstColumn = xlRange.Column - 1,
                    IndexLastColumn = xlRange.Column + xlRange.Columns.Count - 2,
                    IndexFirstRow = xlRange.Row - 1,
                    IndexLastRow = xlRange.Row + xlRange.Rows.Count - 2
                };

                // Only formulas whose whole cell area lies inside the selection are returned.
                // ActiveSheet must not be null here.
                lFormulas = ActiveSheet.GetFormulas().Where(e => range.Contains(
                                e.Cell.ColumnFirst, e.Cell.RowFirst, e.Cell.ColumnLast, e.Cell.RowLast)).ToList();
            }

            return lFormulas;
        }

        /// <summary>
        /// Get all objects from the Workbook
        /// </summary>
        /// <returns>List with IReportObjects.</returns>
        public List<IReportObject> GetReportObjects()
        {
            var lFormulas = GetFormulas();

            List<IReportObject> list = new List<IReportObject>();

            foreach (IReportSheet sheet in Sheets)
            {
                list.AddRange(sheet.GetSnaps());
            }

            // Snapshots come first in the list and formulas after them.
            list.AddRange(lFormulas);

            return list;
        }

        /// <summary>
        /// Get all objects from the current sheet
        /// </summary>
        /// <returns>List with IReportObjects.</returns>
        public List<IReportObject> GetCurrentSheetObjects()
        {
            List<IReportObject> list = new List<IReportObject>();

            // ActiveSheet must not be null; unlike GetCurrentSheetFormulas, this method has no
            // null check.
            list.AddRange(ActiveSheet.GetFormulas());
            list.AddRange(ActiveSheet.ListSnap);

            return list;
        }

        /// <summary>
        /// Create new sheet from the current sheet.
        /// </summary>
        /// <param name="newName">new's worksheets name, it takes the current name if null or empty</param>
        /// <returns>new created sheet.</returns>
        public IReportSheet CreateSheet(string newName = null)
        {
            // The count is taken before Sheets.Add so that a growing Sheets list shows that the
            // new sheet was loaded through LoadSheet.
            int oldSize = Sheets.Count();
            if (!string.IsNullOrEmpty(newName))
            {
                // The name is made unique before the sheet exists. For example, "Data" becomes
                // "Data(1)" if a sheet named "Data" is already present.
                newName = CreateSheetName(newName);
            }

            Excel.Worksheet object_sheet;
            try
            {
                // The new sheet is placed after the active sheet; if that fails, it is placed
                // after the first managed sheet.
                object_sheet = Workbook.Sheets.Add(Missing.Value, ActiveSheet.Worksheet, Missing.Value, Missing.Value);
            }
            catch (Exception e)
            {
                object_sheet = Workbook.Sheets.Add(Missing.Value, Sheets[0].Worksheet, Missing.Value, Missing.Value);
                Log.LogEntry("Error on getting active sheet: ", e);
            }

            // Sheets grows only if adding the worksheet triggered LoadSheet, presumably through a
            // sheet-created event; if it did not, this method throws.
            if (oldSize >= Sheets.Count())
            {
                throw new Exception("Could create a new sheet");
            }

            // LastSheetAdded points to the container just loaded for the new worksheet, so the
            // rename and the return value refer to the same sheet.
            var actSheet = LastSheetAdded;
            if (actSheet != null && !string.IsNullOrEmpty(newName))
            {
                object_sheet.Name = newName;
            }

            return actSheet;
        }

        /// <summary>
        /// Validates the current sheet name
        /// </summary>
        /// <param name="suggestedName">the name to validate</param>
        /// <returns>the validated name</returns>
        public string ValidateNewSheetName(string suggestedName)
        {
            return CreateSheetName(suggestedName);
        }

        /// <summary>
        /// Get all snaps in the workbook
        /// </summary>
        /// <returns>List with all the snaps</returns>
        public List<PWSnap> GetSnaps()
        {
            List<PWSnap> list = new List<PWSnap>();

            foreach (IReportSheet sheet in Sheets)
            {
                list.AddRange(sheet.GetSnaps());
            }

            return list;
        }

        /// <summary>
        /// Notifies the owner that an object insertion will take place.
        /// </summary>
        /// <param name="sender">insert object</param>
        /// <param name="e">event data</param>
        private void NotifyBeforeInsert(object sender, BeforeInsertEventData e)
        {
            BeforeInsert?.Invoke(this, e);
        }

        /// <summary>
        /// Connect with data source of Polyworks.
        /// </summary>
        /// <param name="ds">Datasource Object.</param>
        public async Task Connect(IPolyworksDataSource ds)
        {
            // A null source is ignored and the current connection is kept; it is not disconnected.
            if (ds == null)
            {
                return;
            }

            // disconnect optionally
            await Disconnect();

            // The UDF gets the new source and its cache is cleared before registration, so no
            // values from a previous source are reused.
            DataSource = ds;
            UDF.Api = ds;
            UDF.ClearDataSourceCache();


            // Pending formulas are registered before listening starts and before events are
            // attached, so push notifications cannot arrive during registration.
            await RegisterPendingUDF();

            await DataSource.StartListening();

            foreach (IReportSheet sheet in Sheets)
            {
                sheet.DataSource = DataSource;
            }

            DataSource.OnProjectModified += DataSource_OnProjectModified;
            DataSource.OnProjectOrPieceChanged += DataSource_OnProjectOrPieceChanged;
            DataSource.OnProjectSaved += DataSource_OnProjectSaved;
            // IsConnected must be true before UpdateContext, which returns at once when it is
            // false.
            IsConnected = true;

            // update context we get the complete information for the connection
            await UpdateContext();

            // update the formulas context, so the formulas can be visualized with the piecename and projectname instead of id.
            UpdateFormulasContext();
        }

        /// <summary>
        /// Disconnect from any data source.
        /// </summary>
        public async Task Disconnect()
        {
            // stop listening
            if (DataSource != null)
            {
                // Disconnect runs only when a source is set, so calling it twice does nothing the
                // second time.
                await DataSource.StopListening();

                foreach (IReportSheet sheet in Sheets)
                {
                    sheet.DataSource = null;
                }

                DataSource.OnProjectModified -= DataSource_OnProjectModified;
                DataSource.OnProjectOrPieceChanged -= DataSource_OnProjectOrPieceChanged;
                DataSource.OnProjectSaved -= DataSource_OnProjectSaved;
                DataSource = null;
                // Context is dropped together with the source, so any code that reads Context must
                // check IsConnected first.
                Context = null;
                UDF.Api = null;
                IsConnected = false;
            }
        }

        /// <summary>
        /// Update only visble shanpshots.
        /// </summary>
        /// <param name="filter">filter used to update the current sheet</param>
        /// <param name="token">cancellation token</param>
        public async Task UpdateCurrentSheetAsync(UpdateFilter filter = null, CancellationToken token = default)
        {
            var list = GetCurrentSheetObjects();
            await UpdateProcess(list, filter, token);
        }

        /// <summary>
        /// Update all snapshots.
        /// </summary>
        /// <param name="filter">filter used to update the workbook</param>
        /// <param name="token">cancellation token</param>
        /// <returns>updated project info notifier</returns>
        public async Task<UpdatedProject> UpdateWorkbookAsync(UpdateFilter filter = null, CancellationToken token = default)
        {
            List<IReportObject> list = GetReportObjects();
            return await UpdateProcess(list, filter, token);
        }

        /// <summary>
        /// Update the selected snapshots in the active sheet.
        /// </summary>
        /// <param name="filter">filter used to update the selected snapshots</param>
        /// <param name="token">cancellation token</param>
        public async Task UpdateSelectedSnapshotsAsync(UpdateFilter filter = null, CancellationToken token = default)
        {
            List<PWSnap> snaps = GetSelectedSnaps();
            List<IReportObject> list = new List<IReportObject>();
            list.AddRange(snaps);
            await UpdateProcess(list, filter, token);
        }

        /// <summary>
        /// Update the selected cells in the active sheet
        /// </summary>
        /// <param name="filter">filter used to update the selected cells</param>
        /// <param name="token">cancellation token</param>
        public async Task UpdateSelectedCellsAsync(UpdateFilter filter = null, CancellationToken token = default)
        {
            List<IReportObject> list = new List<IReportObject>();
            list.AddRange(GetSelectedFormulas());
            await UpdateProcess(list, filter, token);
        }

        /// <summary>
        /// Enable update on UDf execution when is a piecechanged
        /// </summary>
        public void EnablePieceChange()
        {
            Update.UseChangePieces = true;
        }

        /// <summary>
        /// Disable update on UDF execution when is a piecechanged
        /// </summary>
        public void DisablePieceChange()
        {
            Update.UseChangePieces = false;
        }

        /// <summary>
        /// Inserts an udf in the active cell.
        /// </summary>
        /// <param name="udf">the udf to insert.</param>
        public async Task InsertUDF(string udf, int deltaPosRow = 0, int deltaPosCol = 0)
        {
            if (string.IsNullOrEmpty(udf))
            {
                return;
            }

            Excel.Range selection = ExistsActiveCell();
            if (selection == null)
            {
                return;
            }

            // The active cell is converted to 0-based indexes and shifted by the deltas. For
            // example, C5 with deltaPosRow 1 gives column 2 and row 5.
            int colindex = selection.Column - 1 + deltaPosCol;
            int rowindex = selection.Row - 1 + deltaPosRow;

            await ActiveSheet.InsertUDFAsync(udf, colindex, rowindex);
        }

        /// <summary>
        /// Inserts an matrix of udf.
        /// </summary>
        /// <param name="table">the table to insert</param>
        /// <param name="colindex">column index, zero as default</param>
        /// <param name="rowindex">row index, zero as default</param>
        public async Task InsertUDFTableAsync(UDFTable table, int colindex, int rowindex)
        {
            await ActiveSheet.InsertUDFTableAsync(table, colindex, rowindex);
        }

        /// <summary>
        /// Inserts an matrix of udf.
        /// </summary>
        /// <param name="table">the table to insert</param>
        public async Task InsertUDFTableAsync(UDFTable table)
        {
            Excel.Range selection = ExistsActiveCell();
            if (selection == null)
            {
                return;
            }

            await InsertUDFTableAsync(table, selection.Column - 1, selection.Row - 1);
        }

        /// <summary>
        /// Inserts an snapshot in the selected point.
        /// </summary>
        /// <param name="image">image inserted</param>
        public void InsertSnapshot(PWSnap tempPW, Image image)
        {
            Excel.Range selection = ExistsActiveCell();
            // The snapshot defaults to 0x0 at position 0,0; a missing image or a missing active
            // cell leaves the matching fields at zero.
            SnapData snapData = new SnapData(0, 0, 0, 0);

            if (image != null)
            {
                snapData.Width = image.Width;
                snapData.Height = image.Height;
            }

            if (selection != null)
            {
                snapData.Top = selection.Top;
                snapData.Left = selection.Left;
            }

            tempPW.SnapData = snapData;

            ActiveSheet.InsertSnapshot(tempPW, image);
        }

        /// <summary>
        /// Get the snapshots currently selected.
        /// </summary>
        /// <returns>List with the selected snaps</returns>
        public List<PWSnap> GetSelectedSnaps()
        {
            List<PWSnap> list = new List<PWSnap>();
            dynamic ob = ExcelApp.Selection;
            // Only picture selections are read. A range selection returns an empty list.
            if (ob is Excel.Picture || ob is Excel.Pictures || ob is Excel.DrawingObjects)
            {
                if (this.ActiveSheet != null)
                {
                    list = this.ActiveSheet.GetSnaps(ob);
                }
            }

            return list;
        }

        /// <summary>
        /// Add the missing sheets to the managed sheets, workaround.
        /// </summary>
        public void AddMissingSheets()
        {
            // The check compares the number of managed worksheets with all sheets, chart sheets
            // included, so a workbook with a chart sheet always enters the loop. Loading is still
            // skipped for sheets already present.
            if (Sheets.Count() < Workbook.Sheets.Count)
            {
                foreach (object item in Workbook.Sheets)
                {
                    Excel.Worksheet sheet = item as Excel.Worksheet;
                    if (sheet != null)
                    {
                        IReportSheet container = Sheets.FirstOrDefault(e => e.Worksheet == sheet);
                        if (container == null)
                        {
                            LoadSheet(sheet);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notify that a throw catch message must show up.
        /// </summary>
        /// <param name="msg">message to show up.</param>
        public void NotifyShowTooltipError(string msg)
        {
            OnShowTooltipError?.Invoke(this, new ToolTipEventArgs(msg));
        }

        /// <summary>
        /// Register the source for the report.
        /// </summary>
        /// <param name="workspacePath">the report workspace path</param>
        /// <param name="workspaceId">the report workspace id</param>
        /// <param name="projectId">the report project id</param>
        /// <param name="projectName">the report project name</param>
        /// <param name="sourceVersion">the project source version</param>
        public void RegisterReportSource(string workspacePath, string workspaceId, string projectId, string projectName, string sourceVersion)
        {
            // Workspaces are matched by Id only; the path of an existing workspace is overwritten
            // with the value given here.
            PWWorkspace workspace = ReportSources.Find(w => w.Id == workspaceId);
            PWProject project = new PWProject(projectName, projectId, sourceVersion);

            if (workspace == null)
            {
                PWWorkspace ws = new PWWorkspace
                {
                    Fullpath = workspacePath,
                    Id = workspaceId,
                };

                ws.Project.Add(project);
                ReportSources.Add(ws);
                return;
            }

            workspace.Fullpath = workspacePath;
            // A project is a duplicate only when both Id and Name match, so a renamed project is
            // added again as a separate entry.
            if (workspace.Project.Find(p => p.Id == project.Id && p.Name == project.Name) == null)
            {
                workspace.Project.Add(project);
            }
        }

        /// <summary>
        /// Wraps the save function
        /// </summary>
        /// <param name="fileName">name of the file to save or null to save with the same name</param>
        public void Save(string fileName = null)
        {
            // A null or blank name saves the workbook in place; any other value saves it under
            // that name.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                Workbook.Save();
            }
            else
            {
                Workbook.SaveAs(Filename: fileName);
            }
        }

        /// <summary>
        /// Saves a file with the given parameters.
        /// </summary>
        /// <param name="file">the file location</param>
        /// <param name="fileFormat">the file extension and the type files</param>
        /// <param name="disableAlerts">true to disable dialog warnings while saving the file, false otherwise</param>
        public void Save(string file, Excel.XlFileFormat fileFormat, bool disableAlerts = false)
        {
            if (disableAlerts)
            {
                DisableAlerts(() => Workbook.SaveAs(file, fileFormat));
            }
            else
            {
                Workbook.SaveAs(file, fileFormat);
            }
        }

        /// <summary>
        /// Orders the sheets by the excel index.
        /// </summary>
        public void OrderSheets()
        {
            List<string> excelSheetList = new List<string>();

            foreach (object item in Workbook.Sheets)
            {
                Excel.Worksheet sheet = item as Excel.Worksheet;
                if (sheet != null)
                {
                    excelSheetList.Add(sheet.Name);
                }
            }

            // Sheets are ordered by their position in Excel, matched by name. A managed sheet
            // whose name is not found gets index -1 and sorts first.
            Sheets = Sheets.OrderBy(n => excelSheetList.IndexOf(n.Name)).ToList();
        }

        /// <summary>
        /// Gets the saved version of the report
        /// </summary>
        /// <returns>Saved version of the report.</returns>
        public RLVersion GetSavedVersion()
        {
            // This reads the XML again, which also replaces ProjectData and associates snapshots
            // with the sheets once more.
            return ReadXML().AddinVersion;
        }

        /// <summary>
        /// Verifies if there are obmevo items inside.
        /// </summary>
        /// <returns>True if there are report items inside the workbook.</returns>
        public bool ContainsReportItems()
        {
            bool isContained = false;

            // Before registration finishes, formulas are not yet known, so only saved snapshots
            // and pending formulas show that the workbook has report content.
            if (RegistrationFinished)
            {
                isContained = GetReportObjects().Count() > 0;
            }
            else
            {
                isContained = GetWorkbookSnapshots().Count() > 0;

                //We missed something on the initial push or excel crashed and didn't reload on push, so it's ok to also look for pending formulas
                if (!isContained)
                {
                    isContained = FindPendingFormulas().Count() > 0;
                }
            }

            return isContained;
        }

        /// <summary>
        /// Name of workbook.
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            return Workbook.Name;
        }

        /// <summary>
        /// Find the sources asociated to this worksheet. The sources are filtered
        /// removing all the workspace and projects that where not found in any report object.
        /// </summary>
        /// <returns></returns>
        private List<PWWorkspace> FindSourcesToSave()
        {
            List<IReportObject> reportObjs = GetReportObjects();
            List<PWWorkspace> clean = new List<PWWorkspace>();
            foreach (PWWorkspace w in ReportSources)
            {
                // A project is kept if any report object refers to it by Id or by Name; workspaces
                // left with no projects are dropped.
                IEnumerable<PWProject> prj = w.Project.Where(p => reportObjs.Any(r => r.Context.ProjectIdOrName == p.Id || r.Context.ProjectIdOrName == p.Name));
                if (prj.Count() > 0)
                {
                    // New workspace objects are built so that the filtering does not change
                    // ReportSources.
                    PWWorkspace cleanWs = new PWWorkspace { Fullpath = w.Fullpath, Id = w.Id };
                    foreach (PWProject project in prj)
                    {
                        cleanWs.Project.Add(project);
                    }
                    clean.Add(cleanWs);
                }
            }

            return clean;
        }

        /// <summary>
        /// Update the project data object.
        /// </summary>
        public void UpdateProjectData()
        {
            List<PWWorkspace> cleanWs = FindSourcesToSave();

            // Workspaces are split by Id into those already in ProjectData, which are merged, and
            // new ones, which are appended.
            IEnumerable<PWWorkspace> newWorkspaces = cleanWs.Where(r => !ProjectData.Workspaces.Any(x => x.Id == r.Id));
            foreach (PWWorkspace workspace in cleanWs.Where(r => ProjectData.Workspaces.Any(x => x.Id == r.Id)))
            {
                PWWorkspace ws = ProjectData.Workspaces.First(x => x.Id == workspace.Id);
                ws.Fullpath = workspace.Fullpath;
                foreach (PWProject project in workspace.Project)
                {
                    AddOrUpdate(project, ws.Project);
                }
            }

            foreach (PWWorkspace ws in newWorkspaces)
            {
                ProjectData.Workspaces.Add(ws);
            }

            // Entries that no current report object uses are pruned after the merge, so the saved
            // data lists only sources that are in use.
            RemoveOldProjectData();
        }

        /// <summary>
        /// Disable the excel alerts while performing some kind of operation.
        /// </summary>
        /// <param name="action">actiona to perform while the alert are disabled</param>
        private void DisableAlerts(Action action)
        {
            // Each setting is restored only if it was read before the failure, so a failed read
            // does not write a default value back to Excel.
            bool? displayAlerts = null;
            bool? checkCompatibility = null;
            bool? doNotPromptForConvert = null;
            try
            {
                displayAlerts = ExcelApp.DisplayAlerts;
                checkCompatibility = Workbook.CheckCompatibility;
                doNotPromptForConvert = Workbook.DoNotPromptForConvert;

                ExcelApp.DisplayAlerts = false;
                Workbook.CheckCompatibility = false;
                Workbook.DoNotPromptForConvert = true;

                action();
            }
            finally
            {
                if (displayAlerts != null)
                {
                    ExcelApp.DisplayAlerts = displayAlerts.Value;
                }

                if (checkCompatibility != null)
                {
                    Workbook.CheckCompatibility = checkCompatibility.Value;
                }

                if (doNotPromptForConvert != null)
                {
                    Workbook.DoNotPromptForConvert = doNotPromptForConvert.Value;
                }
            }
        }

        /// <summary>
        /// Removes the old project datas (old ones that are not more used for
        /// any report object)
        /// </summary>
        private void RemoveOldProjectData()
        {
            List<ObjectsGroupedByProject> currentProjects = ReportUtil.GroupByProject(GetReportObjects());
            List<PWWorkspace> removeWorkspaces = new List<PWWorkspace>();

            foreach (PWWorkspace ws in ProjectData.Workspaces)
            {
                // A workspace matches a group either by Id or by its name, because objects may
                // store either one.
                List<ObjectsGroupedByProject> projectsByWorkspace = currentProjects.Where(e => e.WorkspaceIdOrName == ws.Id || e.WorkspaceIdOrName == ws.GetWorkspaceName()).ToList();
                if (projectsByWorkspace.Count() <= 0)
                {
                    removeWorkspaces.Add(ws);
                }
                else
                {
                    ws.Project.RemoveAll(e => !Exists(e, projectsByWorkspace));
                }
            }

            foreach (PWWorkspace ws in removeWorkspaces)
            {
                ProjectData.Workspaces.Remove(ws);
            }
        }

        /// <summary>
        /// Verifies if the project exists in the list of projects.
        /// </summary>
        /// <param name="p">the project to verify</param>
        /// <param name="currentProjects">the projects to search in</param>
        /// <returns>true, if the project is in the projects list, false otherwise</returns>
        private bool Exists(PWProject p, List<ObjectsGroupedByProject> currentProjects)
        {
            return currentProjects.Exists(e => e.ProjectIdOrName == p.Id || e.ProjectIdOrName == p.Name);
        }

        private void AddOrUpdate(PWProject project, List<PWProject> projectsList)
        {
            // Matching here is by Id only, unlike RegisterReportSource, so an entry with the same
            // Id is renamed instead of duplicated.
            PWProject existing = projectsList.FirstOrDefault(e => e.Id == project.Id);
            if (existing == null)
            {
                projectsList.Add(project);
            }
            else
            {
                existing.Name = project.Name;
                existing.SourceVersion = project.SourceVersion;
            }
        }

        /// <summary>
        /// Notifies an inspector update
        /// </summary>
        public void NotifyInspectorUpdate()
        {
            NotifyRefreshTreeview();
        }

        /// <summary>
        /// Verifies if a workbook has the previous format needed for the migration.
        /// </summary>
        public bool IsSafeFormat()
        {
            return Workbook.FileFormat == Excel.XlFileFormat.xlOpenXMLWorkbook ||
                Workbook.FileFormat == Excel.XlFileFormat.xlOpenXMLWorkbookMacroEnabled;
        }

        /// <summary>
        /// Retrieves the workbook file format
        /// </summary>
        /// <returns>the file format of the workbook</returns>
        public Excel.XlFileFormat GetFileFormat()
        {
            return Workbook.FileFormat;
        }

        /// <summary>
        /// Write excel window xml into a file.
        /// </summary>
        private void WriteXML()
        {
            var reportData = new ReportXmlData
            {
                AddinVersion = ReportVersion,
                Snaps = ListSnap,
                Project = ProjectData
            };

            ReportXML.Write(reportData);
        }

        /// <summary>
        /// Read the report data into the workbook.
        /// </summary>
        private ReportXmlData ReadXML()
        {
            ReportXmlData reportInfo = ReportXML.Read();
            ProjectData = reportInfo.Project;

            // Snapshot repair and association run only when the XML holds snapshots.
            if (reportInfo.Snaps.Count() > 0)
            {
                reportInfo.Snaps = SolveMissingSnaps(reportInfo.Snaps);

                foreach (IReportSheet sheet in Sheets)
                {
                    sheet.AssociateSnaps(reportInfo.Snaps);
                }
            }

            return reportInfo;
        }

        /// <summary>
        /// Find the first index in the list with a linknames that have the snap's report name.
        /// </summary>
        /// <param name="elementSnap">snap whose report name is searched in the list</param>
        /// <param name="linked">list to search in</param>
        /// <param name="idPic">name of the picture found, empty otherwise</param>
        /// <returns>index where the name first occurs in the list, -1 otherwise</returns>
        public int GetFirstIndex(PWSnap elementSnap, List<LinkPicAndSnap> linked, out string idPic)
        {
            idPic = "";
            // The report item name takes priority; the control view name is used only when the
            // report item name is empty.
            string reportname = string.IsNullOrEmpty(elementSnap.Context.ReportItemSnapshot) ? elementSnap.Context.ControlViewSnapshot : elementSnap.Context.ReportItemSnapshot;
            if (string.IsNullOrEmpty(reportname))
            {
                return -1;
            }

            for (int i = 0; i < linked.Count; i++)
            {
                LinkPicAndSnap element = linked[i];
                // The picture name must have at least one underscore. A matched picture is skipped
                // once it is marked Found, so each picture is linked to at most one snapshot.
                if (!element.Found && element.PicName.Split('_')[1] == reportname)
                {
                    idPic = element.PicName;
                    return i;
                }
            }

            return -1;
        }

        private List<PWSnap> SolveMissingSnaps(List<PWSnap> xmlSnaps)
        {
            List<string> namesPic = new List<string>();
            int index = 0;
            List<LinkPicAndSnap> linkNames = new List<LinkPicAndSnap>();

            //Extract values
            foreach (object item in Workbook.Sheets)
            {
                Excel.Worksheet sheet = item as Excel.Worksheet;
                if (sheet != null)
                {
                    foreach (object elementPicture in sheet.Pictures(Missing.Value) as Excel.Pictures)
                    {
                        Excel.Picture pic = elementPicture as Excel.Picture;
                        if (pic != null)
                        {
                            namesPic.Add(pic.Name);
                        }
                    }
                }
            }

            foreach (var elementNamePicture in namesPic)
            {
                // Only pictures whose first underscore-separated token is PWSNAP are candidates to
                // be linked.
                if (elementNamePicture.Split('_')[0] == "PWSNAP")
                {
                    linkNames.Add(new LinkPicAndSnap
                    {
                        PicName = elementNamePicture,
                        Found = false,
                    });
                }
            }

            // Pictures whose names already equal a saved snapshot Id are marked first, so they
            // cannot be claimed by a snapshot that has no Id.
            foreach (var linkElement in linkNames)
            {
                // Verify if exist on xml
                if (xmlSnaps.FirstOrDefault(e => e.Id == linkElement.PicName) != null)
                {
                    linkElement.Found = true;
                }
            }

            // Verify if exist on file
            foreach (var elementSnap in xmlSnaps)
            {
                // Only snapshots with no saved Id are repaired; each one takes the first unclaimed
                // picture with a matching report name.
                if (string.IsNullOrEmpty(elementSnap.Id))
                {
                    index = GetFirstIndex(elementSnap, linkNames, out string idPic);
                    if (index != -1)
                    {
                        linkNames[index].Found = true;
                        // RI is true only when the match came from a report item name rather than
                        // a control view name.
                        elementSnap.RI = !string.IsNullOrEmpty(elementSnap.Context.ReportItemSnapshot);
                        elementSnap.Id = idPic;
                    }
                }
            }

            return xmlSnaps;
        }

        /// <summary>
        /// Notify that the treeview must be refreshed.
        /// </summary>
        private void NotifyRefreshTreeview()
        {
            OnRefreshTreeview?.Invoke(this, null);
        }

        /// <summary>
        /// Notify that the treeview has been refreshed.
        /// </summary>
        public void NotifyAfterRefresh()
        {
            AfterRefreshTreeview?.Invoke(this, null);
        }

        /// <summary>
        /// Create a sheet name so what it will not exist in the workbook.
        /// </summary>
        /// <param name="name">name to check</param>
        /// <returns>created nonexistent name.</returns>
        private string CreateSheetName(string name)
        {
            int count = 1;
            string newName = name;
            string originalName = name;
            // The suffix number grows until the name is free: Name, then Name(1), then Name(2).
            // Only managed worksheets are checked.
            while (Sheets.Exists(e => e.Name == newName))
            {
                newName = originalName + "(" + count.ToString() + ")";
                count++;
            }

            return newName;
        }

        /// <summary>
        /// Update the filtered objects in report.
        /// </summary>
        /// <param name="objs">the report objects to find</param>
        /// <param name="filter">the filter used to select the objects from the report.</param>
        /// <param name="token">cancellation token</param>
        private async Task<UpdatedProject> UpdateProcess(List<IReportObject> objs, UpdateFilter filter = null, CancellationToken token = default)
        {
            // Without a data source the connection does not count as stable, so null is returned.
            if (!await IsConnectionStable())
            {
                return null;
            }

            if (!IsConnected)
            {
                return null;
            }

            if (filter == null)
            {
                // With no filter, only objects that belong to the active piece are updated.
                filter = CreateActivePieceFilter();
            }

            List<IReportObject> filteredObjs = objs.Where(e => filter.Contains(e.Context)).ToList();

            // The previous Async value is restored in finally, so an exception cannot leave the
            // UDF switched to async mode.
            bool asynResp = UDF.Async;
            try
            {
                BeforeUpdate();
                UDF.Async = true;

                if (filter.Sources != null && filter.Sources.Count > 0)
                {
                    // When the filter names sources, the workspace path is refreshed from the
                    // source before the update uses the context.
                    Context.ActiveWorkspace.FullPath = DataSource.GetWorkspacePath();
                }

                Update.SetWorkbookContext(Context);
                await Update.UpdateAsync(filteredObjs, token);

                if (filteredObjs.Count > 0)
                {
                    UpdatedProject projectUpdated = new UpdatedProject()
                    {
                        ProjectName = Context.ActiveProject.Name,
                        WorkspaceName = Context.ActiveWorkspace.Name,
                        Pieces = new List<string>()
                    };

                    // The piece is reported only if some updated object refers to the active piece
                    // by Id.
                    if (filteredObjs.Exists(x => x.Context.Piece != null && x.Context.Piece.Equals(Context.ActivePiece.Id)))
                    {
                        projectUpdated.Pieces = new List<string> { Context.ActivePiece.BaseName };
                    }

                    return projectUpdated;
                }
                // An empty result means the workbook is connected but nothing matched; null means
                // it is disconnected.
                return new UpdatedProject();
            }
            finally
            {
                UDF.Async = asynResp;

                AfterUpdate();
            }
        }

        /// <summary>
        /// Update the formulas context (rewrite the formual id to the
        /// respectives names).
        /// </summary>
        private void UpdateFormulasContext()
        {
            if (DataSource == null)
            {
                return;
            }

            WorkbookContext current = Context;
            Context currentContext = new Context()
            {
                Workspace = current.ActiveWorkspace.Id,
                WorkspaceName = current.ActiveWorkspace.Name,
                Project = current.ActiveProject.Id,
                ProjectName = current.ActiveProject.Name,
                Piece = current.ActivePiece.Id,
                PieceName = current.ActivePiece.BaseName
            };

            List<IFormula> formulas = GetFormulas();

            foreach (IFormula formula in formulas)
            {
                Context c = formula.Context;
                // Formulas that belong to the active project get the current Ids and names; the
                // piece fields are copied only when the piece also matches.
                if (c != null && currentContext.IsProjectContext(c.WorkspaceIdOrName, c.ProjectIdOrName))
                {
                    c.Workspace = currentContext.Workspace;
                    c.WorkspaceName = currentContext.WorkspaceName;
                    c.Project = currentContext.Project;
                    c.ProjectName = currentContext.ProjectName;
                    if (currentContext.IsPieceContext(c.WorkspaceIdOrName, c.ProjectIdOrName, c.PieceIdOrName))
                    {
                        c.Piece = currentContext.Piece;
                        c.PieceName = currentContext.PieceName;
                    }

                    // The context is assigned back so that the formula setter runs.
                    formula.Context = c;
                }
            }
        }

        /// <summary>
        /// Create a filter on the workbook's context.
        /// </summary>
        private UpdateFilter CreateActivePieceFilter()
        {
            WorkbookContext context = Context;
            ActivePiece activePiece = new ActivePiece(context.ActiveWorkspace.Id, context.ActiveWorkspace.Name,
                context.ActiveProject.Id, context.ActiveProject.Name, context.ActivePiece.Id, context.ActivePiece.BaseName);
            return new UpdateFilter(activePiece.Context);
        }

        /// <summary>
        /// Event handler for when a save notification arrives from the polyworks project
        /// </summary>
        /// <param name="sender">The object that triggers the event</param>
        /// <param name="args">the empty event arguments</param>
        private async void DataSource_OnProjectSaved(object sender, EventArgs args)
        {
            // The context is refreshed even when notifications are off, so later updates use the
            // current piece.
            await UpdateContext();

            if (DisableNotifications)
            {
                return;
            }

            // A save started from an internal link is skipped once, and the flag is cleared so the
            // next save is handled normally.
            if (SkipNextSaveNotification)
            {
                SkipNextSaveNotification = false;
                return;
            }

            NotifyRefreshTreeview();

            // Piece-change updates are turned off while the workbook update runs and turned back
            // on afterwards. An exception is caught, so EnablePieceChange is always reached.
            DisablePieceChange();

            try
            {
                    if (await IsConnectionStable())
                    {
                        // update the sheet:
                        UpdatedProject project = null;
                        // The update runs through ExcelTask because this handler may be called
                        // outside Excel's main thread.
                        await ExcelTask.Run(async () =>
                        {
                            var p = await UpdateWorkbookAsync();
                            project = p;
                        });

                        OnInspectorSave?.Invoke(null, project);
                    }
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error on push notification save ", ex);
            }

            EnablePieceChange();
        }

        /// <summary>
        /// Event handler for when a modification notification arrives from the polyworks project
        /// </summary>
        /// <param name="sender">The object that triggers the event</param>
        /// <param name="e">The empty event arguments</param>
        private async void DataSource_OnProjectModified(object sender, EventArgs e)
        {
            await UpdateContext();

            if (DisableNotifications)
            {
                return;
            }

            // Treeview refreshes are limited by ElapsedTime, so a burst of modification events
            // produces fewer refreshes.
            if (ElapsedTime.AvailableChange(DateTime.Now))
            {
                NotifyRefreshTreeview();
            }
        }

        /// <summary>
        /// Event handler for when a piecechange notification arrives from the polyworks project
        /// </summary>
        /// <param name="sender">The object that triggers the event</param>
        /// <param name="e">The empty event arguments</param>
        private async void DataSource_OnProjectOrPieceChanged(object sender, EventArgs e)
        {
            // get the context.
            await UpdateContext();

            // refresh context and tree.
            if (DisableNotifications)
            {
                return;
            }

            NotifyRefreshTreeview();

            //Skip the update when a piece has been changed from the ReportLink, because is update in the link.
            if (SkipNextUpdateOnPieceChange)
            {
                SkipNextUpdateOnPieceChange = false;
                return;
            }

            DisablePieceChange();

            try
            {
                if (await IsConnectionStable())
                {
                    UpdateFilter activePieceFilter = CreateActivePieceFilter();
                    await UpdateWorkbookAsync(activePieceFilter);
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error push notification Load", ex);
            }

            EnablePieceChange();
        }

        /// <summary>
        /// Get the snaps in the workbook
        /// </summary>
        /// <returns>List with snaps.</returns>
        private List<PWSnap> GetWorkbookSnapshots()
        {
            List<PWSnap> list = new List<PWSnap>();
            foreach (IReportSheet sheet in Sheets)
            {
                list.AddRange(sheet.ListSnap);
            }

            return list;
        }

        /// <summary>
        /// Verify the connection on Polyworks datasource.
        /// </summary>
        /// <returns>True, is the connection is stable.</returns>
        private async Task<bool> IsConnectionStable()
        {
            // Any status other than Unstable counts as stable; no data source is not stable.
            return DataSource != null && (await DataSource.TestConnection()).Status != ConnectionState.State.Unstable;
        }

        /// <summary>
        /// Gets the workbook's context.
        /// </summary>
        public async Task UpdateContext()
        {
            if (!IsConnected)
            {
                return;
            }

            try
            {
                PieceBase previousPiece = null;
                if (Context != null)
                {
                    previousPiece = Context.ActivePiece;
                }

                // The previous piece is passed to the updater; if the update throws, the old
                // Context is kept.
                Context = await ContextUpdater.Update(DataSource, previousPiece);
            }
            catch (Exception)
            {
                // DataSource is disconnected. Keep old context.
            }
        }

        /// <summary>
        /// Gets the active excel cell
        /// </summary>
        /// <returns>active excel cell.</returns>
        [ExcludeFromCodeCoverage]
        private Excel.Range ExistsActiveCell()
        {
            Excel.Range selection = ExcelApp.ActiveCell;

            // ActiveCell is null when a chart sheet is active, and every insert method then
            // returns without inserting anything.
            if (selection == null && ExistsChartSheets)
            {
                Log.LogEntry(LoggingLevelType.Error, "Insertion cannot be performed. ObmeVo does not support chart sheets.");
            }

            return selection;
        }

        /// <summary>
        /// Update the active sheet based in the active worksheet.
        /// </summary>
        /// <param name="ws">Excel worksheet.</param>
        private void UpdateActiveSheet(Excel.Worksheet ws)
        {
            IReportSheet sheet = Sheets.FirstOrDefault(e => e.Worksheet == ws);
            if (sheet != null)
            {
                ActiveSheet = sheet;
            }
        }

        /// <summary>
        /// Verifies if the excel workshet exist in the managed worksheets.
        /// </summary>
        /// <param name="sh">excel worksheet.</param>
        /// <returns>true if exist, false otherwise.</returns>
        private bool ExistsSheet(Excel.Worksheet sh)
        {
            return Sheets.FirstOrDefault(e => e.Worksheet == sh) != null;
        }


        /// <summary>
        /// Action on unregistration.
        /// </summary>
        /// <param name="sender">formula.</param>
        /// <param name="e">object unregistered</param>
        private void UDF_OnUnRegistration(object sender, IFormula e)
        {
            IReportSheet container = Sheets.FirstOrDefault(p => p.Id == e.ReportSheetId);
            if (container != null)
            {
                container.RemoveFormula(e);
            }
        }

        /// <summary>
        /// Action on registration.
        /// </summary>
        /// <param name="sender">formula.</param>
        /// <param name="e">object registered</param>
        private void UDF_OnRegistration(object sender, IFormula e)
        {
            IReportSheet container = Sheets.FirstOrDefault(p => p.Id == e.ReportSheetId);
            if (container != null)
            {
                container.AddFormula(e);
            }
        }

        /// <summary>
        /// Invoked after a udf table is inserted into a worksheet.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void AfterUDFTableInserted(object sender, EventArgs e)
        {
            UDF.ClearDataSourceCache();
        }

        /// <summary>
        /// Invoked before a udf table is inserted into a worksheet.
        /// </summary>
        /// <param name="sender">event sender.</param>
        /// <param name="e">event args.</param>
        private void BeforeUDFTableInserted(object sender, EventArgs e)
        {
            UDF.ClearDataSourceCache();
        }

        /// <summary>
        /// Executed before a logic update.
        /// </summary>
        private void BeforeUpdate()
        {
            UDF.ClearDataSourceCache();
        }

        /// <summary>
        /// Executed after a logic update.
        /// </summary>
        private void AfterUpdate()
        {
            UDF.ClearDataSourceCache();
        }

        private void Ws_AfterSave(bool success)
        {
            if (success)
            {
                OnWorkbookSaved?.Invoke(this, this);
            }
        }

        /// <summary>
        /// Find the sheet position in the Excel Sheets Collections (index starts at 0).
        /// </summary>
        /// <returns>The zero-based index of the sheet.</returns>
        public int FindSheetPositionIndex(string sheetid)
        {
            IReportSheet reportSheet = Sheets.FirstOrDefault(e => e.Id == sheetid);
            if (reportSheet == null)
            {
                return -1;
            }

            for (int pos = 0; pos < Workbook.Worksheets.Count; pos++)
            {
                // Excel's Worksheets collection is 1-based, so pos + 1 is used; the returned index
                // is 0-based.
                Excel.Worksheet currentSheet = Workbook.Worksheets[pos + 1];
                if (reportSheet.Worksheet == currentSheet)
                {
                    return pos;
                }
            }

            return -1;
        }

        /// <summary>
        /// Gets the last visible or hidden sheet.
        /// </summary>
        /// <returns>The last sheet</returns>
        public IReportSheet GetLastSheet()
        {
            // Workbook.Sheets includes chart sheets, so when the last sheet is a chart the lookup
            // returns null.
            var lastSheet = Workbook.Sheets[Workbook.Sheets.Count];
            dynamic sheetName = lastSheet.Name;
            return Sheets.FirstOrDefault(e => e.Worksheet.Name == sheetName);
        }

        /// <summary>
        /// Gets the last visible or hidden sheet.
        /// </summary>
        /// <param name="isVisible">True to inspect visible sheets, false otherwise.</param>
        /// <returns>The last sheet</returns>
        public IReportSheet GetLastSheet(bool isVisible)
        {
            if (isVisible)
            {
                return Sheets.LastOrDefault(e => e.Worksheet.Visible == Excel.XlSheetVisibility.xlSheetVisible);
            }

            // With false, any sheet that is not fully visible matches, whether hidden or very
            // hidden.
            return Sheets.LastOrDefault(e => e.Worksheet.Visible != Excel.XlSheetVisibility.xlSheetVisible);
        }
    }
}
