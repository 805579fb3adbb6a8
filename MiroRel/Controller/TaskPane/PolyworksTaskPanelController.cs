/*
 * Drives the task panel that connects the active Excel report workbook to an Inspector data source
 * and disconnects it again. The constructors bind the panel's button clicks to async void
 * handlers, which run Connect, Disconnect or a tree-view refresh and log any exception. Connecting
 * refuses workbooks with chart sheets and creates helper controllers on first use. It then runs
 * any needed migration, picks a data source, connects the workbook and probes the connection.
 * After a successful probe it wires save, tooltip and out-of-range events and may update the
 * workbook. The IsConnected flag on the panel's model is the shared connection state that
 * Connected reads.
 */
using ExcelDna.Integration;
using LanroVel.Inspector;
using PWInspectorCOM;
using MiroRel.Controller.Factory;
using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Update;
using MiroRel.Controller.Ribbon;
using MiroRel.Controller.Undo;
using MiroRel.Logic;
using MiroRel.Logic.Core;
using MiroRel.Logic.IO;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Logic.Util;
using MiroRel.Polyworks;
using MiroRel.Util;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace MiroRel.Controller.TaskPane
{
    public class PolyworksTaskPanelController
    {
        #region Properties

        private IPolyworksTaskPanel Panel { get; set; }

        public IRoutingTable RoutingTable { get; set; }

        /// <summary>
        /// Set in StartConnection from the workbook active when a source is chosen, and set back to
        /// null when that connection fails.
        /// </summary>
        private IReportWorkbook CurrentReport { get; set; }

        private PolyworksTaskPanelModel Model { get; set; }

        private IObmeVo ObmeVo { get; set; }

        /// <summary>
        /// Non-null while a migration form is pending. Connect returns early and LaunchMigration
        /// returns true while it is set, and Migration_OnClose clears it.
        /// </summary>
        private IMigrationManagerController Migration { get; set; }

        private IConnectFormController ConnectFormController { get; set; }

        private IUpdatedPiecesController UpdatedPiecesController { get; set; }

        private IDisconnectDialog DisconnectDlg { get; set; }

        private IExcelTask ExcelTasks { get; set; }

        private IPolyworksRibbon Ribbon { get; set; }

        private IUpdateOnConnectController UpdateOnConnectController { get; set; }

        /// <summary>
        /// Created on the first Connect from the workbook active at that moment, then reused on
        /// later connects.
        /// </summary>
        private RLUndoController RLUndoController { get; set; }

        private PolyworksTaskPanelLangModel LangModel { get; set; }

        private IViewFactory ViewFactory { get; set; }

        private IControllersFactory ControllerFactory { get; set; }

        /// <summary>
        /// Replaced with a new form and model by PrepareLoading each time LaunchMigration runs.
        /// </summary>
        private ILoadingForm LoadingForm { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Configures the task panel controller
        /// </summary>
        [ExcludeFromCodeCoverage]
        public PolyworksTaskPanelController(IPolyworksTaskPanel panel, IPolyworksRibbon ribbon,
            IViewFactory viewFactory, IControllersFactory controllerFactory)
        {
            ControllerFactory = controllerFactory;
            ViewFactory = viewFactory;
            LangModel = new PolyworksTaskPanelLangModel();
            Model = new PolyworksTaskPanelModel();
            Panel = panel;
            Panel.SetLangModel(LangModel);
            // Helper controllers start null and Connect creates them on first use. A null
            // Migration means no migration is in progress.
            Migration = null;
            ConnectFormController = null;
            UpdatedPiecesController = null;
            UpdateOnConnectController = null;
            RLUndoController = null;
            DisconnectDlg = ViewFactory.CreateDisconnectDialog();
            DisconnectDlg.SetLangModel(LangModel);
            ExcelTasks = new ExcelTask();
            this.Ribbon = ribbon;
            // Connected reads the flag through Panel.Model, so the model is attached here before
            // any click can be handled.
            Panel.Model = Model;
            RoutingTable = new RoutingTable();
            ObmeVo = MiroRel.Logic.Core.ObmeVoApp.App;            
            // BindEvents removes each handler before adding it, so a second call does not
            // subscribe the click handlers twice.
            BindEvents();
            ApplyFontSize();
        }

        /// <summary>
        /// Constructor for unit/system testing purposes
        /// </summary>
        public PolyworksTaskPanelController(IPolyworksTaskPanel panel, IObmeVo obmeVo, IPolyworksRibbon ribbon, IViewFactory factory, IControllersFactory controllerFactory)
        {
            ViewFactory = factory;
            ControllerFactory = controllerFactory;
            LangModel = new PolyworksTaskPanelLangModel();
            Model = new PolyworksTaskPanelModel();
            Panel = panel;
            Panel.SetLangModel(LangModel);
            Migration = null;
            ConnectFormController = null;
            UpdatedPiecesController = null;
            UpdateOnConnectController = null;
            RLUndoController = null;
            DisconnectDlg = ViewFactory.CreateDisconnectDialog();
            DisconnectDlg.SetLangModel(LangModel);
            ExcelTasks = new ExcelTask();
            this.Ribbon = ribbon;
            Panel.Model = Model;
            RoutingTable = new RoutingTable();
            // Same wiring order as the production constructor; only the obmevo source
            // differs.
            ObmeVo = obmeVo;
            BindEvents();
            ApplyFontSize();
        }

        #endregion Constructors

        #region Public methods

        /// <summary>
        /// Gets if MiroRel is connected to a workspace in Inspector.
        /// </summary>
        public bool Connected
        {
            // StartConnection writes this flag from the result of the GetWorkspaces probe in
            // GetConnectionStatus.
            get { return Panel.Model.IsConnected; }
        }

        /// <summary>
        /// Start the taskpanel
        /// </summary>
        public void Start()
        {
            Panel.StartLoading();
        }

        #endregion Public methods

        #region Private methods

        private DialogResponse ShowDisconnectDialog()
        {
            return DisconnectDlg.ShowForm();
        }

        /// <summary>
        /// Disconnect the report workbook from active piece.
        /// </summary>
        /// <returns></returns>
        private async Task Disconnect()
        {
            try
            {
                // Nothing happens unless the user answers YES; any other response leaves the
                // connection as it is.
                if (ShowDisconnectDialog() == DialogResponse.YES)
                {
                    Panel.RenderShowLoading();
                    // The workbook disconnect runs through ExcelTasks, and the panel is reset only
                    // after that call completes.
                    await ExcelTasks.Run(async () => { await CurrentReport.Disconnect(); });
                    Panel.Reset();
                    await ExcelTasks.Run(async () =>
                    {
                        // These ribbon buttons are enabled only after a successful connect, so
                        // they are turned off again here.
                        this.Ribbon.DisableMultiPiecesReportButton();
                        this.Ribbon.EnableReplacePieceButton(false);
                        // Do not remove this, if removed, the spin button for the button under will become frozen.
                        await Task.Run(() => { });
                    });
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, and the loading indicator shown before
                // the disconnect is hidden, so the click handler's catch is not reached.
                Log.LogEntry(exc);
                Panel.RenderHideLoading();
            }
        }

        /// <summary>
        /// connect a report in excel to a workspace in inspector.
        /// </summary>
        /// <returns></returns>
        [ExcludeFromCodeCoverage]
        private async Task Connect()
        {
            // verify if it has template 3d sheets     
            this.ObmeVo.ActiveWorkbook.VerifyChartSheets();
            // Workbooks with chart sheets are refused with a warning and a log entry before any
            // controller is created or connection tried.
            if (this.ObmeVo.ActiveWorkbook.ExistsChartSheets)
            {
                this.ViewFactory.CreatePolyMessageBox().Show(LangModel.NoSupportChartSheetsMessage, LangModel.WarningTitleWindow);
                Log.LogEntry(PWInspector.Common.Util.LoggingLevelType.Warning, "The conection has failled, ObmeVo does not support chart sheets.");                
                return;
            }

            // A pending migration form blocks a new connection attempt until Migration_OnClose
            // clears the field.
            if (Migration != null)
            {
                return;
            }
            // The undo, updated-pieces and update-on-connect controllers are created once and
            // kept. The connect form controller below is rebuilt on every attempt.
            if (RLUndoController == null)
            {
                RLUndoController = new RLUndoController(ObmeVo.ActiveWorkbook, Ribbon,
                     ViewFactory.CreatePolyMessageBox());
            }
            if (UpdatedPiecesController == null)
            {

                UpdatedPiecesController = new UpdatedPiecesController(ViewFactory);
            }

            if (UpdateOnConnectController == null)
            {
                UpdateOnConnectController = new UpdateOnConnectController(ViewFactory);
            }

            ConnectFormController = new ConnectFormController(ViewFactory);
            ConnectFormController.SetLangModel(LangModel);
            await StartConnection();
        }

        /// <summary>
        /// Returns true when a migration form was opened, which makes StartConnection stop; the
        /// user must connect again afterwards. Returns false after upgrading the workbook in place
        /// when no migration is needed.
        /// </summary>
        private async Task<bool> LaunchMigration()
        {
            // PrepareLoading runs even when a migration is already pending, before the early
            // return below.
            PrepareLoading();
            if (Migration != null)
            {
                return true;
            }
            try
            {
                bool waslaunched = false;
                Migration = CreateMigrationController();
                // The loading form is shown only when the report has a large used range, and it is
                // closed on both branches below.
                if (Migration.HasLargeRange())
                {
                    Log.LogEntry(PWInspector.Common.Util.LoggingLevelType.Info, "The report has a large range of used cells...");
                    LoadingForm.ShowForm(false);
                }

                if (Migration.IsMigrationNeeded())
                {
                    LoadingForm.CloseForm();
                    // OnClose is subscribed before the form launches so that closing it clears the
                    // field. Until then Migration stays non-null and blocks Connect.
                    Migration.OnClose += Migration_OnClose;
                    waslaunched = true;
                    await Migration.LaunchForm();
                }
                else
                {
                    LoadingForm.CloseForm();
                    Migration.UpdateToCurrentVersion();
                    // No form stays open, so the field is cleared at once and StartConnection goes
                    // on to discover data sources.
                    Migration = null;
                }
                return waslaunched;
            }
            catch (Exception)
            {
                // The field is cleared so a failed migration does not block later connects. The
                // exception still propagates to StartConnection's outer catch.
                Migration = null;
                throw;
            }
        }

        private bool IsPolyworksAvailable()
        {
            // Either a running Metrology Suite or an available SDK activation is enough to try
            // connecting.
            return RoutingTable.IsMetrologySuiteAvailable() || RoutingTable.IsSDKActivationAvailable();
        }

        private IMigrationManagerController CreateMigrationController()
        {
            return ControllerFactory.CreateMigrationManagerController();
        }

        private void Migration_OnClose(object sender, EventArgs e)
        {
            // Unsubscribes before clearing the field, so this handler runs once per launched
            // migration form.
            Migration.OnClose -= Migration_OnClose;
            Migration = null;
        }

        private void PrepareLoading()
        {
            try
            {
                // Any failure while creating the form or its model is logged and swallowed, so
                // LaunchMigration goes on regardless.
                LoadingForm = ViewFactory.CreateLoadingForm();
                LoadingForm.Model = CreateLoadingModel();
            }
            catch (Exception ex)
            {
                LoadingForm.CloseForm();
                Log.LogEntry(ex);
                return;
            }
        }

        private LoadingFormModel CreateLoadingModel()
        {
            return new LoadingFormModel()
            {
                Title = Resources.Language.language.RL0118
            };
        }

        /// <summary>
        /// Runs the connection in a fixed order: availability check, migration, data source
        /// discovery and selection, server start, workbook connect and status probe, then
        /// post-connect wiring. Failures are caught and logged here, not rethrown.
        /// </summary>
        private async Task StartConnection()
        {
            try
            {
                if (!IsPolyworksAvailable())
                {
                    ShowWarningMessage(LangModel.ToProceedOpenPolyworksMessage, LangModel.MessageTitleWindow);
                    return;
                }

                if (await LaunchMigration())
                {
                    return;
                }

                var dataSources = RoutingTable.FindDataSources();

                // A null or empty source list gets the same warning as having no available
                // installation.
                if (dataSources == null || dataSources.Count == 0)
                {
                    ShowWarningMessage(LangModel.ToProceedOpenPolyworksMessage, LangModel.MessageTitleWindow);
                    return;
                }

                ConnectFormController.SetDataSources(dataSources);

                DialogResponse result;
                // With exactly one source the form is skipped and the response is taken as OK.
                // With three sources, for example, the user picks one in the form. In both cases
                // the selection is read from ConnectFormController below.
                if (dataSources.Count() == 1)
                {
                    result = DialogResponse.OK;
                }
                else
                {
                    result = ConnectFormController.ShowConnectionForm();
                }

                var sourceConnected = ConnectFormController.GetSelectedSource();


                // A cancelled form, or a form closed without a selection, ends the flow with no
                // message.
                if (result == DialogResponse.OK && sourceConnected != null)
                {
                    Panel.RenderShowLoading();
                    try
                    {
                        // The returned source carries the data source plus the workspace and
                        // project ids used later by RegisterReportSource.
                        var selectedSrc = await RoutingTable.StartInstanceServer(sourceConnected.WorkspaceFullPath, sourceConnected.ProjectName);

                        // The report is captured from the workbook active now, so switching
                        // workbooks later does not change CurrentReport.
                        CurrentReport = ObmeVo.ActiveWorkbook;
                        await CurrentReport.Connect(selectedSrc.DataSource);
                        CurrentReport.Context.ActiveWorkspace.FullPath = sourceConnected.WorkspaceFullPath;
                        // The connect call alone does not set the flag; it comes from a probe call
                        // on the data source.
                        var status = await GetConnectionStatus(selectedSrc.DataSource);
                        Panel.Model.IsConnected = status;

                        if (status)
                        {
                            await Panel.RenderConnected(sourceConnected.InstanceName);
                            EnableConnectedEvents();
                            App_VerifyFormat();
                            Panel.Model.IsConnected = true;
                            EnableTooltipError();
                            this.Ribbon.EnableMultiPiecesReportButton();
                            this.Ribbon.EnableReplacePieceButton(true);

                            // Stores the workspace path, workspace and project ids, project name
                            // and data source version in the report.
                            CurrentReport.RegisterReportSource(sourceConnected.WorkspaceFullPath, selectedSrc.WorkspaceId,
                                selectedSrc.ProjectId, selectedSrc.ProjectName, selectedSrc.DataSource.GetVersion());

                            // Runs after the save and tooltip events are wired and the source is
                            // registered. Depending on the UpdateOnconnect preference it may
                            // update the workbook.
                            await UpdateOnConnect();
                            // Removing the handler before adding it keeps one subscription across
                            // repeated connects. WarningOutOfRange then draws the current state
                            // once right away.
                            CurrentReport.AfterRefreshTreeview -= AfterWarningOutOfRange;
                            CurrentReport.AfterRefreshTreeview += AfterWarningOutOfRange;
                            WarningOutOfRange();
                            ControllerFactory.CreateConfirmController().NotifyInsertionWarning();
                        }
                        else
                        {
                            Panel.RenderDisconnected();
                            Panel.RenderHideLoading();
                            ShowWarningMessage(LangModel.ToProceedOpenPolyworksMessage, LangModel.MessageTitleWindow);
                        }
                    }
                    catch (IMOpenAPI.RestException ex)
                    {
                        Panel.RenderHideLoading();
                        string tooltipMsg;
                        // The edit-mode warning appears only when RestApiMessage recognises the
                        // error; otherwise the failure is only logged. The tooltip text is not
                        // shown here.
                        if (GetRestAPIMsg(ex, out tooltipMsg))
                        {
                            ShowWarningMessage(LangModel.InspectorEditModeMessage, "");
                        }
                        Panel.RenderDisconnected();
                        // Clearing the report makes EnableTooltipError do nothing until the next
                        // successful connect.
                        CurrentReport = null;
                        Log.LogEntry("Error connecting ", ex);
                    }
                    catch (Exception ex)
                    {
                        Panel.RenderHideLoading();
                        ShowWarningMessage(LangModel.ToProceedOpenPolyworksMessage, LangModel.MessageTitleWindow);
                        Panel.RenderDisconnected();
                        CurrentReport = null;
                        Log.LogEntry("Error connecting ", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the availability check, migration and source discovery,
                // including the ones LaunchMigration rethrows.
                ShowWarningMessage(LangModel.ToProceedOpenPolyworksMessage, LangModel.MessageTitleWindow);
                Log.LogEntry("Error connecting general ", ex);
            }
        }
        /// <summary>
        /// Does nothing when the report has neither formulas nor report objects. With the
        /// preference True it always updates. With Confirm it asks only when some item belongs to
        /// the active piece. Any other value skips the update.
        /// </summary>
        private async Task UpdateOnConnect()
        {
            var formulas = CurrentReport.GetFormulas();
            var reportObjects = CurrentReport.GetReportObjects();
            if (formulas.Count > 0 || reportObjects.Count > 0)
            {
                if (SessionManager.Preferences.UpdateOnconnect == UpdateOnConnectOption.True)
                {
                    await UpdateWorkbookAsync(CurrentReport);
                }
                else if (SessionManager.Preferences.UpdateOnconnect == UpdateOnConnectOption.Confirm)
                {
                    if (IsFromActivePiece(formulas, reportObjects))
                    {
                        DialogResponse response = UpdateOnConnectController.OpenWindow();
                        if (response == DialogResponse.YES)
                        {
                            await UpdateWorkbookAsync(CurrentReport);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first formula, or else the first report object, whose context
        /// matches the active workspace, project and piece ids. Two empty lists give false.
        /// </summary>
        private bool IsFromActivePiece(System.Collections.Generic.List<IFormula> formulas, System.Collections.Generic.List<IReportObject> objects)
        {
            bool _isFromActivePiece = false;
            foreach (var formula in formulas)
            {
                if (formula.Context.IsPieceContext(CurrentReport.Context.ActiveWorkspace.Id,
                       CurrentReport.Context.ActiveProject.Id,
                       CurrentReport.Context.ActivePiece.Id))
                {
                    _isFromActivePiece = true;
                    break;
                }
            }

            if (!_isFromActivePiece)
            {
                foreach (var item in objects)
                {
                    if (item.Context.IsPieceContext(CurrentReport.Context.ActiveWorkspace.Id,
                        CurrentReport.Context.ActiveProject.Id,
                        CurrentReport.Context.ActivePiece.Id))
                    {
                        _isFromActivePiece = true;
                        break;
                    }
                }
            }

            return _isFromActivePiece;
        }

        /// <summary>
        /// Redraws the out-of-range warning each time the report raises AfterRefreshTreeview.
        /// </summary>
        private void AfterWarningOutOfRange(object sender, EventArgs e)
        {
            WarningOutOfRange();
        }

        private void WarningOutOfRange()
        {
            try
            {
                Panel.DrawWarningOutOfRange(CurrentReport.PiecesOutOfRange);
            }
            catch
            {
                // this is done because this is also configured as an async call and if we try to refresh the treeview from here,
                // it would be called from another thread and we cannot update form components from secondary threads
                // to do this we call this al up the sequence all the way from the main UI thread
                // this must be configured as a Try Catch Empty because chances are that this operation is performed on a separate thread and
                // it would generate an exception.
            }
        }

        /// <summary>
        /// Updates CurrentReport, then shows the updated pieces only when project name, workspace
        /// name and piece list are all non-null.
        /// </summary>
        private async Task UpdateWorkbookAsync(IReportWorkbook book)
        {
            var updateProject = await CurrentReport.UpdateWorkbookAsync(null);

            if (updateProject.ProjectName != null && updateProject.WorkspaceName != null && updateProject.Pieces != null)
                UpdatedPiecesController.ShowUpdatedPieces(updateProject);
        }

        /// <summary>
        /// Applies the same null checks as UpdateWorkbookAsync to updates raised when Inspector
        /// saves.
        /// </summary>
        private void OnInspectorSaveShowUpdatedPieces(object sender, UpdatedProject e)
        {
            if (e.ProjectName != null && e.WorkspaceName != null && e.Pieces != null)
                UpdatedPiecesController.ShowUpdatedPieces(e);
        }

        /// <summary>
        /// Each event is removed before being added, so repeated connects keep one handler per
        /// event.
        /// </summary>
        private void EnableConnectedEvents()
        {
            ObmeVo.OnWorkbookSaved -= ObmeVo_OnWorkbookSaved;
            ObmeVo.OnWorkbookSaved += ObmeVo_OnWorkbookSaved;

            CurrentReport.OnInspectorSave -= OnInspectorSaveShowUpdatedPieces;
            CurrentReport.OnInspectorSave += OnInspectorSaveShowUpdatedPieces;

        }

        private void ObmeVo_OnWorkbookSaved(object sender, IReportWorkbook e)
        {
            App_VerifyFormat();
        }

        /// <summary>
        /// Runs on connect and after every save, warning when the active workbook is not in a safe
        /// format.
        /// </summary>
        private void App_VerifyFormat()
        {
            if (!ObmeVo.ActiveWorkbook.IsSafeFormat())
            {
                ShowWarningMessage(LangModel.ExcelFileFormatMessage, "");
            }
        }

        private bool GetRestAPIMsg(IMOpenAPI.RestException ex, out string tooltipMsg)
        {
            return RestApiMessage.GetRestAPIMsg(ex, out tooltipMsg);
        }

        /// <summary>
        /// GetWorkspaces serves only as a probe and its result is discarded: completing means
        /// connected, and any exception means not connected.
        /// </summary>
        private async Task<bool> GetConnectionStatus(IPolyworksDataSource ds)
        {
            try
            {
                await ds.GetWorkspaces();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// A null or empty caption falls back to the warning window title, so callers passing ""
        /// get that title.
        /// </summary>
        private void ShowWarningMessage(string text, string caption = "")
        {
            if (string.IsNullOrEmpty(caption))
            {
                caption = LangModel.WarningTitleWindow;
            }
            Panel.ShowMessageBox(text, caption);
        }

        /// <summary>
        /// Does nothing while no report is connected, and removes the handler before adding it, so
        /// calling it again does not duplicate the subscription.
        /// </summary>
        public void EnableTooltipError()
        {
            if (CurrentReport == null)
            {
                return;
            }
            CurrentReport.OnShowTooltipError -= ShowTooltipError;
            CurrentReport.OnShowTooltipError += ShowTooltipError;
        }

        private void ShowTooltipError(object sender, ToolTipEventArgs e)
        {
            Panel.ShowTooltip(e.MyEventString);
        }

        private void BindEvents()
        {
            Panel.OnClickConnect -= Panel_OnClickConnect;
            Panel.OnClickDisconnect -= Panel_OnClickDisconnect;
            Panel.OnClickRefreshTreeView -= Panel_OnClickRefreshTreeView;

            Panel.OnClickConnect += Panel_OnClickConnect;
            Panel.OnClickDisconnect += Panel_OnClickDisconnect;
            Panel.OnClickRefreshTreeView += Panel_OnClickRefreshTreeView;
        }

        /// <summary>
        /// Async void handlers must catch their own exceptions, since nothing awaits them; each of
        /// these three logs the exception and swallows it.
        /// </summary>
        private async void Panel_OnClickRefreshTreeView(object sender, EventArgs e)
        {
            try
            {
                await Panel.RefreshTreeView();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        private async void Panel_OnClickDisconnect(object sender, EventArgs e)
        {
            try
            {
                await Disconnect();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        private async void Panel_OnClickConnect(object sender, EventArgs e)
        {
            try
            {
                await Connect();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Only sizes from 9 to 13 inclusive are applied. A stored size of 8 or 14, for example,
        /// leaves the panel's current font unchanged.
        /// </summary>
        private void ApplyFontSize()
        {
            //indicate the font size
            if (SessionManager.Preferences.FontSize >= 9 && SessionManager.Preferences.FontSize <= 13)
            {
                Panel.ApplyFontSize(SessionManager.Preferences.FontSize);
            }
        }
        #endregion Private methods
    }
}
