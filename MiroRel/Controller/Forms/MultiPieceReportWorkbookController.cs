/*
 * Drives the dialog that reports pieces into new workbooks. Open builds a model from the pieces
 * found in the workbook, creates the form and wires its events, and the user can narrow the source
 * sheets through a child MultiPieceReportWorkbookSourceController. On confirm, each selected
 * destination row becomes a NewWorkbookInfo, and the logic object runs the replacement with a
 * cancellation token while Logic_OnUpdate and Logic_OnFinish report progress and completion back
 * to the form. IsBusy and CurrentCancel are shared by Confirm, Cancel and Logic_OnFinish and
 * decide whether a cancel click stops a run or closes the form.
 */
using LanroVel.Inspector;
using MiroRel.Controller.Factory;
using MiroRel.Controller.Forms.AddPieces;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using MiroRel.Logic.Util;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{
    public class MultiPieceReportWorkbookController : LogicBase
    {
        /// <summary>
        /// Raised from Form_FormClosed when the form reports it has closed.
        /// </summary>
        public event EventHandler OnClosed;

        /// <summary>
        ///  <see cref="IMultiPieceReportWorkbooksForm"/>
        /// </summary>
        public IMultiPieceReportWorkbooksForm Form { get; set; }

        /// <summary>
        /// Util
        /// </summary>
        public IExcelAsyncUtil ExcelAsyncUtilImp { get; set; }

        /// <summary>
        /// Sheet selection controller
        /// </summary>
        private MultiPieceReportWorkbookSourceController SourceController { get; set; }

        /// <summary>
        /// Class that exexcute the obmevo process for multipieces by sheet
        /// </summary>
        private IMultiPiecesReportLogic Logic { get; set; }

        /// <summary>
        /// Taken from the logic's report workbook context in Open.
        /// </summary>
        private List<PieceBase> CurrentPieces { get; set; }
        /// <summary>
        /// Result of the last DetermineWorkbookPieces call, refreshed on every CreateModel.
        /// </summary>
        private List<PiecesPerSheet> WorkbookPieces { get; set; }

        /// <summary>
        /// Manage cancellation
        /// </summary>
        private CancellationTokenSource CurrentCancel { get; set; }


        /// <summary>
        /// True is the process is in execution
        /// </summary>
        private bool IsBusy { get; set; }

        /// <summary>
        /// Localized source labels, kept from the language model so the source-dialog close handler
        /// can show which kind of selection was made.
        /// </summary>
        private string SourceInfoAll { get; set; }
        private string SourceInfoSpecific { get; set; }

        /// <summary>
        /// View factory
        /// </summary>
        private IViewFactory ViewFactory { get; set; }

        /// <summary>
        /// Manage copying image
        /// </summary>
        private IClipboard ClipBoard { get; set; }

        /// <summary>
        /// Builds the logic against the active workbook of the running app; Form stays null until
        /// Open creates it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public MultiPieceReportWorkbookController(IViewFactory viewFactory)
        {
            this.ViewFactory = viewFactory;

            Form = null;
            this.Logic =  new MultiPieceReportLogic(ObmeVoApp.App.ActiveWorkbook);
            CurrentPieces = new List<PieceBase>();
            ExcelAsyncUtilImp = new ExcelAsyncUtilImp();
            ClipBoard = viewFactory.CreateClipBoard();
        }

        /// <summary>
        /// Takes a ready logic object and form, so OnOpen can be called directly with the given
        /// form; Open would replace it with a factory-made one.
        /// </summary>
        public MultiPieceReportWorkbookController(IMultiPiecesReportLogic logic, IMultiPieceReportWorkbooksForm form, IViewFactory factory)
        {
            this.ViewFactory = factory;
            Form = form;
            this.Logic = logic;
            CurrentPieces = new List<PieceBase>();
            ClipBoard = ViewFactory.CreateClipBoard();
        }

        /// <summary>
        /// Order matters: the model must exist before the factory can create the form, and OnOpen
        /// needs that form to attach handlers.
        /// </summary>
        public async Task Open()
        {
            try
            {
                CurrentPieces = Logic.ReportWorkbook.Context.Pieces;

                var model = await CreateModel();

                Form = ViewFactory.CreateMultiPieceReportWorkbookForm(model);
                OnOpen();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void OnOpen()
        {
            // Each handler is removed before it is added so repeated OnOpen calls leave exactly
            // one subscription per event.
            Form.OnFormClosedEvent -= Form_FormClosed;
            Form.OnFormClosedEvent += Form_FormClosed;

            Form.OnClickConfirm -= Form_OnClickConfirm;
            Form.OnClickConfirm += Form_OnClickConfirm;

            Form.OnOpenSourceSelection -= new EventHandler(Form_OnOpenSourceSelection);
            Form.OnOpenSourceSelection += new EventHandler(Form_OnOpenSourceSelection);

            Form.OnRestartModel -= new EventHandler(Form_OnRestartModel);
            Form.OnRestartModel += new EventHandler(Form_OnRestartModel);


            Logic.OnRestoreCursor -= new EventHandler(Form_OnRestoreCursor);
            Logic.OnRestoreCursor += new EventHandler(Form_OnRestoreCursor);

            Form.OnCancel -= new EventHandler(Form_OnCancel);
            Form.OnCancel += new EventHandler(Form_OnCancel);

            Logic.OnFinish -= Logic_OnFinish;
            Logic.OnFinish += Logic_OnFinish;

            Logic.OnUpdate -= Logic_OnUpdate;
            Logic.OnUpdate += Logic_OnUpdate;


            var langModel = GetLangModel();
            SourceInfoAll = langModel.SourceInfoAll;
            SourceInfoSpecific = langModel.SourceInfoSpecific;
            Form.SetLangModel(langModel);
            // The out-of-range warning is drawn before the form is shown.
            if (Logic.ReportWorkbook.PiecesOutOfRange) Form.DrawWarning();
            Form.ShowForm();
        }

        private MultiPieceWorkbookLangModel GetLangModel()
        {
            return new MultiPieceWorkbookLangModel()
            {
                FormTitle = Resources.Language.language.RL0054,
                LblSourceSheet = Resources.Language.language.RL0070,
                LblNewWorkbooks = Resources.Language.language.RL0058,
                BtnCreateWorkbooks = Resources.Language.language.RL0063,
                BtnCancel = Resources.Language.language.RL0011,
                BtnClose = Resources.Language.language.RL0012,
                PiecesToReport = Resources.Language.language.RL0059,
                NewSheetNames = Resources.Language.language.RL0060,
                ColumnStatus = Resources.Language.language.RL0062,
                SourceInfoAll = Resources.Language.language.RL0056,
                SourceInfoSpecific = Resources.Language.language.RL0057,
                WarningSheetNoData = Resources.Language.language.RL0111,
                WarningNoData = Resources.Language.language.RL0108,
                WarningManyPieces = Resources.Language.language.RL0078,
                WarningNotConnectedProject = Resources.Language.language.RL0207,
                DescriptionNoPieces = Resources.Language.language.RL0105,
                ErrorTooltip = Resources.Language.language.RL0083,
                WarningOutOfRange = Resources.Language.language.RL0228,
                AtLeastOneHiddenSheet = Resources.Language.language.RL0238,
                SelectedHiddenSheet = Resources.Language.language.RL0255,
            };
        }


        /// <summary>
        /// Rebuilds the model from the workbook's current pieces; existing destination data is
        /// passed on to the suggestion generator. This is async void, so failures are caught and
        /// only logged here.
        /// </summary>
        private async void Form_OnRestartModel(object sender, EventArgs e)
        {
            try
            {
                if (Form.Model != null && Form.Model.DestinationData != null)
                {
                    Form.Model = await CreateModel(Form.Model.DestinationData);
                }
                else
                {
                    Form.Model = await CreateModel();
                }

                // Different-project data is recomputed on the new model before rendering.
                VerifyDifferentProject();
                Form.Render();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        private void Form_OnOpenSourceSelection(object sender, EventArgs e)
        {
            // Only one source dialog at a time: while SourceController is set, further requests
            // are ignored, and the main form stays disabled until the child reports it has closed.
            if (SourceController == null)
            {
                Form.EnableForm(false);
                // The child gets the same model object and the main form's location, so its dialog
                // opens offset from this one.
                SourceController = new MultiPieceReportWorkbookSourceController(
                    ViewFactory,
                    Form.Model,
                    Form.GetFormLocation(),
                    isWorkbook:true);

                SourceController.OnCloseUpdate += new EventHandler(MultiPiecesReportWorkbookSourceForm_OnCloseUpdate);

                SourceController.OnClosed += new EventHandler(MultiPiecesReportWorkbookSourceForm_OnClosed);
                
                var parent = ViewFactory.CreateNativeWindow();
                if (parent != null)
                {
                    // The child dialog is opened only when the factory returns a native parent
                    // window.
                    SourceController.Open(parent);
                }
            }
        }

        /// <summary>
        /// Runs only when the user confirms in the child dialog, before its OnClosed.
        /// </summary>
        private void MultiPiecesReportWorkbookSourceForm_OnCloseUpdate(object sender, EventArgs e)
        {
            if (SourceController != null)
            {
                var choice = SourceController.Model.ChoicesData;
                Form.Model.ChoicesData = choice;
                // New destination names are suggested from the confirmed choices, with the current
                // destination data passed along.
                Form.Model.DestinationData =  GetSuggestedNames(choice, Form.Model.DestinationData);
                // Unsubscribes itself so the next source dialog starts with a fresh subscription.
                SourceController.OnCloseUpdate -= new EventHandler(MultiPiecesReportWorkbookSourceForm_OnCloseUpdate);
            }
        }

        private void VerifyDifferentProject()
        {
            Form.Model.DifferentProjectData = Logic.GetDifferentProjectData();
        }

        /// <summary>
        /// Runs on every close of the child dialog, whether confirmed or cancelled.
        /// </summary>
        private void MultiPiecesReportWorkbookSourceForm_OnClosed(object sender, EventArgs e)
        {
            if (SourceController != null)
            {
                // All() is true for an empty item list, so no sheets also shows the all-sheets
                // label.
                bool all = SourceController.Model.ChoicesData.Items.All(n => n.Selected);

                if (all)
                {
                    Form.UpdateSourceIndex(SourceInfoAll);
                }
                else if (!all)
                {
                    Form.UpdateSourceIndex(SourceInfoSpecific);
                }

                SourceController.OnClosed -= new EventHandler(MultiPiecesReportWorkbookSourceForm_OnClosed);
                // Clearing the reference lets Form_OnOpenSourceSelection open a new source dialog.
                SourceController = null;
                Form.EnableForm(true);
                VerifyDifferentProject();
                Form.Render();
                Form.ResetFocus(); 
            }
        }

        /// <summary>
        /// Overload for re-suggesting names after the source sheet choice changes; a new generator
        /// is made on each call.
        /// </summary>
        private NewPiecesData GetSuggestedNames(ChoicesData choicesData, NewPiecesData piecesData = null)
        {
            var generator = new SuggestedPiecesByWorkbook(Logic);
            return generator.GetSuggestedNames(choicesData, piecesData);
        }

        /// <summary>
        /// The source-sheet index is read before the run; when it is 0 and the workbook has chart
        /// sheets, an info entry is logged after the run. Errors are logged because nothing awaits
        /// this async void handler.
        /// </summary>
        private async void Form_OnClickConfirm(object sender, EventArgs e)
        {
            try
            {
                var selected = Form.GetSourceSheetsIndex;
                await Confirm();
                ActiveReportWorkbook.VerifyChartSheets();
                
                if (selected == 0 && ActiveReportWorkbook.ExistsChartSheets)
                {
                    Log.LogEntry(PWInspector.Common.Util.LoggingLevelType.Info,
                      "Not all Sheets were reported. ObmeVo does not support chart sheets.");
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        private void Form_OnCancel(object sender, EventArgs e)
        {
            try
            {
                Cancel();
                // Cleared after Cancel so a later cancel click, once the token is set, returns
                // early instead of cancelling again.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error on cancel Multi piece report workbook form", ex);
            }
        }

        private void Form_OnRestoreCursor(object sender, EventArgs e)
        {
            try
            {
                Logic.ExcelApp.RestoreCursor();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Fills ChoicesData.Items with the workbook's pieces per sheet and derives destination
        /// names from them; ChoicesData is non-null because the model constructor creates it.
        /// </summary>
        private async Task<ReportMultiPiecesWorkbookData> CreateModel(NewPiecesData piecesData = null)
        {
            var model = new ReportMultiPiecesWorkbookData();
            WorkbookPieces = await Logic.DetermineWorkbookPieces();
            model.ChoicesData.Items = WorkbookPieces;
            model.DestinationData = GetSuggestedNames(WorkbookPieces, piecesData);

            return model;
        }

        /// <summary>
        /// Overload used when building a model from the full per-sheet piece list.
        /// </summary>
        private NewPiecesData GetSuggestedNames(List<PiecesPerSheet> workbookPieces, NewPiecesData piecesData = null)
        {
            var generator = new SuggestedPiecesByWorkbook(Logic);
            return generator.GetSuggestedNames(workbookPieces, piecesData);
        }

        /// <summary>
        /// Every selected destination row whose PieceId is found in the workbook context becomes
        /// one NewWorkbookInfo; rows with an unknown id are skipped. All entries share the same
        /// list of selected sheet ids.
        /// </summary>
        private List<NewWorkbookInfo> GetReplacements()
        {
            var sheetIds = Form.GetSelectedSheets().Select(e => e.Id).ToList();

            var result = new List<NewWorkbookInfo>();

            foreach (var workbook in Form.Model.DestinationData.Pieces)
            {
                if (workbook.Selected)
                {
                    var piece = Logic.GetWorkbookContext().Pieces.FirstOrDefault(e => e.Id == workbook.PieceId);

                    if (piece != null)
                    {
                        result.Add(
                            new NewWorkbookInfo()
                            {
                                NewWorkbookName = workbook.Name,
                                PieceReplacement = piece,
                                SheetIdsToCopy = sheetIds
                            }
                        );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Validates every new workbook name before starting anything; the first name with
        /// restricted values gets an error tooltip at its cell and ends the call with no run
        /// started.
        /// </summary>
        private async Task Confirm()
        {
            try
            {
                Logic.ExcelApp.ShowWaitCursor();

                var replacements = GetReplacements();

                foreach (var nwi in replacements)
                {
                    if (PreviewFilterUtil.HasRestrictedValues(nwi.NewWorkbookName))
                    {
                        var restrictedCell = Form.GetRestrictedCell(nwi.NewWorkbookName);
                        Form.ShowErrorTooltip(restrictedCell.X, restrictedCell.Y);

                        Logic.ExcelApp.RestoreCursor();
                        Form.DisableFormEvents(true);
                        return;
                    }
                }

                // The confirm button is disabled, IsBusy set and a new token created before
                // awaiting, so a cancel click during the run reaches CurrentCancel.Cancel instead
                // of closing the form.
                Form.EnableConfirmButton(false);
                IsBusy = true;
                CurrentCancel = new CancellationTokenSource();
                await Logic.ReplaceInputInNewWorkbook(replacements, CurrentCancel.Token);
                // The clipboard is cleared only after the replacement has completed without
                // throwing.
                ClipBoard.Clear();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }


        /// <summary>
        /// Three outcomes: a cancel already requested does nothing, a running job is asked to stop,
        /// and otherwise the form is closed; when a running job is stopped, Logic_OnFinish later
        /// closes the form.
        /// </summary>
        private void Cancel()
        {
            if (CurrentCancel != null && CurrentCancel.IsCancellationRequested)
            {
                return;
            }

            if (IsBusy)
            {
                CurrentCancel.Cancel();
                return;
            }

            Form.CloseForm();
        }

        [ExcludeFromCodeCoverage]
        private void Form_FormClosed(object sender, EventArgs e)
        {
            OnClosed?.Invoke(this, e);
        }

        /// <summary>
        /// Switches the form to the finished state, leaving only the close button visible.
        /// </summary>
        private void Logic_OnFinish(object sender, EventArgs e)
        {
            try
            {
                Logic.ExcelApp.RestoreCursor();

                Form.ShowCancelButton(false);
                Form.ShowCloseButton(true);
                Form.ShowConfirmButton(false);
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error OnFinish Multipiece Workbook form. ", ex);
            }
            finally
            {
                // In finally so the busy flag and token are reset even if updating the buttons
                // throws.
                IsBusy = false;

                // A cancel requested during the run closes the form once the run ends.
                if (CurrentCancel != null && CurrentCancel.IsCancellationRequested)
                {
                    Form.CloseForm();
                }

                // Dropping the token means the next Cancel call goes straight to closing the form.
                CurrentCancel = null;
            }
        }
        
        /// <summary>
        /// Returns progress/total as a percentage with up to two decimals; 1 of 3 gives 33.333
        /// formatted as "33.33%", 3 of 3 gives "100%", and zero progress or total gives "0%".
        /// </summary>
        public string GetProcessPercentage(int progress, int total)
        {
            string result = "0%";
            if (progress == 0 || total == 0) return result;

            var det = 1.0 * progress;
            var den = 1.0 * total;
            var div = (det / den) * 100.0;

            result = div.ToString("###.##") + "%";
            return result;
        }


        /// <summary>
        /// Recibe e informa las actualizaciones realizadas en MultiPiecesReportLogic
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args">args(pieceId, status, IsInProcess, progress, TotalTasks, sheetId)</param>
        private void Logic_OnUpdate(object sender, string[] args)
        {
            // args is positional: piece id, status, in-process flag, and only for in-process
            // messages progress and total tasks. Unparsable values end up in the catch and only
            // get logged.
            try
            {
                var pieceId = args[0];
                var status = args[1];
                var isInProcess = Convert.ToBoolean(args[2]);

                var isDone = status == "Done";
                // The display name comes from the destination row with the same piece id; an id
                // with no row ends in the catch and is only logged.
                var pieceName = Form.Model.DestinationData.Pieces.FirstOrDefault(x => x.PieceId == pieceId).AvailablePiece;

                // In-process messages show a percentage, others show the final status, where only
                // the status text "Done" counts as done.
                if (isInProcess)
                {
                    int progress = int.Parse(args[3]);
                    int totalTask = int.Parse(args[4]);

                    string percentage = GetProcessPercentage(progress, totalTask);
                    Form.SetReportStatus(pieceName, percentage);
                }
                else
                {
                    Form.SetReportStatus_ReportName(pieceName, isDone);
                }

            }
            catch (Exception ex)
            {
                Log.LogEntry("Error OnUpdate Multipiece Workbook form. ", ex);
            }
        }
    }

    /// <summary>
    /// Model shared by the main form and the source dialog; the constructor creates both
    /// DestinationData and ChoicesData, and DifferentProjectData stays null until
    /// VerifyDifferentProject fills it.
    /// </summary>
    public class ReportMultiPiecesWorkbookData
    {
        public NewPiecesData DestinationData { get; set; }
        public ChoicesData ChoicesData { get; set; }
        public List<IFormula> DifferentProjectData { get; set; }

        public ReportMultiPiecesWorkbookData()
        {
            DestinationData = new NewPiecesData();
            ChoicesData = new ChoicesData();
        }
    }


    /// <summary>
    /// Localized texts for the main form, filled by GetLangModel; DescriptionNoData is not set
    /// there.
    /// </summary>
    public class MultiPieceWorkbookLangModel
    {
        public string FormTitle { get; set; }

        public string LblSourceSheet { get; set; }
        public string LblNewWorkbooks { get; set; }

        public string BtnCreateWorkbooks { get; set; }
        public string BtnCancel { get; set; }
        public string BtnClose { get; set; }

        public string PiecesToReport { get; set; }
        public string NewSheetNames { get; set; }
        public string ColumnStatus { get; set; }

        public string SourceInfoAll { get; set; }
        public string SourceInfoSpecific { get; set; }

        public string WarningSheetNoData { get; set; }
        public string WarningNoData { get; set; }
        public string WarningManyPieces { get; set; }

        public string WarningNotConnectedProject { get; set; }

        public string DescriptionNoData { get; set; }
        public string DescriptionNoPieces { get; set; }

        public string ErrorTooltip { get; set; }

        public string WarningOutOfRange { get; set; }

        public string AtLeastOneHiddenSheet { get; set; }
        public string SelectedHiddenSheet { get; set; }
    }
}
