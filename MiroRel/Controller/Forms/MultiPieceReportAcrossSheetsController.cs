/*
 * Runs a dialog that hands the report logic, for each selected destination piece, a new name, the
 * matching workbook piece and the ids of the chosen sheets, then shows per-piece progress that the
 * logic reports back. A caller runs ValidateData first, because it loads the workbook formulas
 * that model building, property lookup and the report run all read. Open then builds the model,
 * creates the form and subscribes the handlers. A confirm click checks for overwrites, asks the
 * form whether to go on, and starts the async run with a new cancellation token. The finish event
 * ends the run and closes the form if a cancel came in while it was busy.
 */
using LanroVel.Inspector;
using MiroRel.Controller.Factory;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using MiroRel.Logic.Util;
using MiroRel.Resources.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MiroRel.Controller.Forms.AddPieces;
using MiroRel.Util;
using PWInspector.Common.Util;
using Log = MiroRel.Util.Log;

namespace MiroRel.Controller.Forms
{
    public class MultiPieceReportAcrossSheetsController : LogicBase
    {
        /// <summary>
        /// Raised from the form's closed event so the owner of this controller can release it.
        /// </summary>
        public event EventHandler OnClosed;

        #region Properties

        public IMultiPieceReportAcrossSheetsForm Form { get; set; }
        public IExcelAsyncUtil ExcelAsyncUtilImp { get; set; }
        /// <summary>
        /// Non-null only while the sheet selection window is open; the null check in
        /// Form_OnOpenSourceSelection keeps a second window from opening.
        /// </summary>
        private MultiPieceReportWorkbookSourceController SourceController { set; get; }
        private IMultiPiecesReportLogic Logic { set; get; }
        /// <summary>
        /// Filled on each CreateModel call and used as the sheet choice items of the model.
        /// </summary>
        private List<PiecesPerSheet> WorkbookPieces { get; set; }
        /// <summary>
        /// Created anew for each report run and set back to null in Logic_OnFinish, so a non-null
        /// value that has been cancelled means a cancel is waiting for the run to end.
        /// </summary>
        private CancellationTokenSource CurrentCancel { set; get; }
        /// <summary>
        /// True from the start of a report run until Logic_OnFinish or a cancel clears it; Cancel
        /// uses it to choose between cancelling the run and closing the form.
        /// </summary>
        private bool IsBusy { set; get; }
        /// <summary>
        /// Insert direction passed to both the overwrite check and the report run; it starts as
        /// true and is changed only by Form_OnInsertDirectionClick.
        /// </summary>
        private bool IsColumn { set; get; }
        /// <summary>
        /// Kept from the language model in OnOpen so the source-selection closed handler can show
        /// the all-sheets or specific-sheets label.
        /// </summary>
        private string SourceInfoAll { set; get; }
        private string SourceInfoSpecific { set; get; }
        private IViewFactory ViewFactory { set; get; }
        private IClipboard ClipBoard { set; get; }
        /// <summary>
        /// Assigned only in ValidateData and read by CreateModel, Open, Form_OnSelectSourcePiece
        /// and Confirm, so ValidateData must run before them.
        /// </summary>
        private FormulaData WorkbookFormulas { set; get; }
        private SuggestedPiecesByCellsAcrossSheets Suggestion { set; get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Production constructor that builds its logic from the active workbook and leaves Form
        /// null until Open creates it.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public MultiPieceReportAcrossSheetsController(IViewFactory viewFactory)
        {
            ViewFactory = viewFactory;
            Form = null;

            this.Logic = new MultiPieceReportLogic(ObmeVoApp.App.ActiveWorkbook);
            ExcelAsyncUtilImp = new ExcelAsyncUtilImp();
            ClipBoard = ViewFactory.CreateClipBoard();
            IsColumn = true;
            Suggestion = new SuggestedPiecesByCellsAcrossSheets(Logic);
        }

        /// <summary>
        /// Constructor that takes the logic and the form from the caller instead of creating them;
        /// unlike the other constructor it does not set ExcelAsyncUtilImp.
        /// </summary>
        public MultiPieceReportAcrossSheetsController(IMultiPiecesReportLogic logic, IMultiPieceReportAcrossSheetsForm form, IViewFactory factory)
        {
            ViewFactory = factory;
            Form = form;
            this.Logic = logic;
            ClipBoard = ViewFactory.CreateClipBoard();
            IsColumn = true;
            Suggestion = new SuggestedPiecesByCellsAcrossSheets(Logic);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Loads the workbook formulas and returns false when there are none. A message box is
        /// shown only if the factory returns one, so a null box still gives false, just without a
        /// message.
        /// </summary>
        public bool ValidateData()
        {
            WorkbookFormulas = this.Logic.GetWorkbookFormulas();
            
            if (WorkbookFormulas.AvailableFormulas.Count == 0)
            {
                var messageBox = ViewFactory.CreatePolyMessageBox();
                if (messageBox != null)
                {
                    messageBox.Show(language.RL0263, language.RL0153);
                }
                return false;
            }

            return true;
        }

        public async Task Open()
        {
            try
            {
                // Destination data is not built here because Form is still null and building it
                // reads Form.SourcePieceName.
                var model = await CreateModel(null, false);

                Form = ViewFactory.CreateMultiPieceReportAcrossSheetsForm(
                    model);
                // Properties depend on the source piece the new form picked, so they can only be
                // read after the form exists.
                Form.PropertiesToReport = this.Logic.GetPropertiesToReport(WorkbookFormulas.AvailableFormulas, Form.SourcePieceName);
                OnOpen();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling OnOpen again leaves one
        /// subscription per event instead of stacking duplicates that would fire twice.
        /// </summary>
        public void OnOpen()
        {
            
            Form.OnFormClosedEvent -= Form_FormClosed;
            Form.OnFormClosedEvent += Form_FormClosed;

            Form.OnClickConfirm -= Form_OnClickConfirm;
            Form.OnClickConfirm += Form_OnClickConfirm;

            Form.OnOpenSourceSelection -= Form_OnOpenSourceSelection;
            Form.OnOpenSourceSelection += Form_OnOpenSourceSelection;

            Form.OnSelectSourcePiece -= Form_OnSelectSourcePiece;
            Form.OnSelectSourcePiece += Form_OnSelectSourcePiece;

            Form.OnRestartModel -= Form_OnRestartModel;
            Form.OnRestartModel += Form_OnRestartModel;

            Logic.OnRestoreCursor -= Form_OnRestoreCursor;
            Logic.OnRestoreCursor += Form_OnRestoreCursor;
         
            Form.OnInsertDirectionClick -= Form_OnInsertDirectionClick;
            Form.OnInsertDirectionClick += Form_OnInsertDirectionClick;

            Form.OnCancel -= Form_OnCancel;
            Form.OnCancel += Form_OnCancel;

            Logic.OnFinish -= Logic_OnFinish;
            Logic.OnFinish += Logic_OnFinish;

            Logic.OnUpdate -= Logic_OnUpdate;
            Logic.OnUpdate += Logic_OnUpdate;

            // Keeps the two source-info strings before passing the model to the form, because
            // later source-selection updates need them without rebuilding the model.
            var langModel = GetLangModel();
            SourceInfoAll = langModel.SourceInfoAll;
            SourceInfoSpecific = langModel.SourceInfoSpecific;
            Form.SetLangModel(langModel);
            
            //Draws a warning about pieces partially in sheet
            if (Logic.ReportWorkbook.PiecesOutOfRange)
            {
                Form.DrawWarning();
            }

            Form.ShowForm();
        }

        private MultiPieceAcrossSheetsLangModel GetLangModel()
        {
            return new MultiPieceAcrossSheetsLangModel()
            {
                FormTitle = language.RL0243,
                LblSourceSheet = language.RL0244,
                LblNewPieces = language.RL0246,
                BtnAddPieces = language.RL0051,
                BtnCancel = language.RL0011,
                BtnClose = language.RL0012,
                PiecesToReport = language.RL0059,
                CreationDate = language.RL0268,
                ColumnStatus = language.RL0062,
                SourceInfoAll = language.RL0056,
                SourceInfoSpecific = language.RL0057,
                WarningNoData = language.RL0108,
                WarningSheetNoData = language.RL0111,
                WarningSheetNoRLItems = language.RL0264,
                ErrorTooltip = language.RL0083,
                WarningOutOfRange = language.RL0228,
                WarningNotConnectedProject = language.RL0259,
                AtLeastOneHiddenSheet = language.RL0269,
                LblSourcePiece = language.RL0247,
                LblProperties = language.RL0248,
                ColumnPieceProperties = language.RL0026,
                ColumnControlProperties = language.RL0249,
                LblOrientation = language.RL0250,
                BtnToTheRight = language.RL0251,
                BtnBelow = language.RL0252,
                ProgressSinglePiece = language.RL0253,
                ProgressPieces = language.RL0254,
                ProgressSingularSuccessful = language.RL0261,
                ProgressSuccessful = language.RL0262,
                ProgressFail = language.RL0256,
                WarningOverwriteData = language.RL0257,
                LblNoItems = language.RL0260,
                LblRetrievingPieceInfo = language.RL0194
            };
        }

        /// <summary>
        /// Rebuilds the model while keeping the current destination data as the basis for the new
        /// suggestions. Exceptions are logged here because an async void handler has no caller that
        /// could observe them.
        /// </summary>
        private async void Form_OnRestartModel(object sender, EventArgs e)
        {
            try
            {
                if (Form.Model != null && Form.Model.DestinationData != null)
                {
                    Form.Model = await CreateModel(Form.Model.DestinationData, true);
                }
                else
                {
                    Form.Model = await CreateModel(null, true);
                }
                 
                Form.Render();
            }
            catch (Exception exception)
            {
                Log.LogEntry(exception);
            }
        }

        private void Form_OnOpenSourceSelection(object sender, EventArgs e)
        {
            if (SourceController == null)
            {
                // The main form stays disabled until the source controller's closed event turns it
                // back on.
                Form.EnableForm(false);
                SourceController = new MultiPieceReportWorkbookSourceController(
                    ViewFactory,
                    Form.Model,
                    Form.GetFormLocation(),
                    false
                );

                SourceController.OnCloseUpdate += MultiPiecesReportWorkbookSourceForm_OnCloseUpdate;
                SourceController.OnClosed += MultiPiecesReportWorkbookSourceForm_OnClosed;

                IExcelNativeWindow excelNativeWindow =
                ViewFactory.CreateNativeWindow();

                // If no native window is returned, the source controller is created but never
                // opened.
                if (excelNativeWindow != null)
                {
                    SourceController.Open(
                       excelNativeWindow
                    );
                }
            }
        }

        /// <summary>
        /// Copies the sheet choices from the source window onto this form's model. The handler then
        /// unsubscribes itself, so it applies at most once per source controller.
        /// </summary>
        private void MultiPiecesReportWorkbookSourceForm_OnCloseUpdate(object sender, EventArgs e)
        {
            if (SourceController != null)
            {
                ChoicesData choicesData = SourceController.Model.ChoicesData;

                Form.Model.ChoicesData = choicesData;
                SourceController.OnCloseUpdate -= MultiPiecesReportWorkbookSourceForm_OnCloseUpdate;

                Form.Render();
            }
        }

        private void MultiPiecesReportWorkbookSourceForm_OnClosed(object sender, EventArgs e)
        {
            if (SourceController != null)
            {
                // All returns true for an empty item list, so no sheets at all also gives the
                // all-sheets label.
                bool selectedAllSheets = SourceController.Model.ChoicesData.Items.All(n => n.Selected);
                if (selectedAllSheets)
                {
                    Form.UpdateSourceIndex(SourceInfoAll);

                }
                else if (!selectedAllSheets)
                {
                    Form.UpdateSourceIndex(SourceInfoSpecific);
                }
                SourceController.OnClosed -= MultiPiecesReportWorkbookSourceForm_OnClosed;
                // Clearing the reference lets the next source-selection click create a new
                // controller.
                SourceController = null;
                Form.EnableForm(true);
                Form.Render();
                Form.ResetFocus();
            }
        }

        /// <summary>
        /// The source sheets index is read before the await, so it reflects the selection at the
        /// moment of the click. Confirm logs its own exceptions, so the chart-sheet check below
        /// still runs after a failed report.
        /// </summary>
        private async void Form_OnClickConfirm(object sender, EventArgs e)
        {
            try
            {
                int sourceSheetsIndex = Form.GetSourceSheetsIndex;
                await Confirm();

                ActiveReportWorkbook.VerifyChartSheets();
                // An info entry is logged when the index is 0 and the workbook has chart sheets.
                if ((sourceSheetsIndex == 0) && ActiveReportWorkbook.ExistsChartSheets)
                {
                    Log.LogEntry(LoggingLevelType.Info, "Not all Sheets were reported. ObmeVo does not support chart sheets.");
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Cancel either signals the running report or closes the form. IsBusy is cleared right
        /// after, and a second cancel returns early because the token already shows the request.
        /// </summary>
        private void Form_OnCancel(object sender, EventArgs e)
        {
            try
            {
                Cancel();
                IsBusy = false;
            }
            catch (Exception exception)
            {
                Log.LogEntry("Error on cancel Multi piece report workbook form", exception);
            }
        }

        /// <summary>
        /// The previous source piece is passed so the suggestion logic can adjust names made for
        /// it. The property list is then rebuilt for the new source piece.
        /// </summary>
        private void Form_OnSelectSourcePiece(object sender, string prevSourcePiece)
        {
            Form.Model.DestinationData = Suggestion.GetSuggestedNames(Form.SourcePieceName, Form.Model.DestinationData, prevSourcePiece);
            Form.PropertiesToReport = Logic.GetPropertiesToReport(WorkbookFormulas.AvailableFormulas, Form.SourcePieceName);
            Form.Render();
        }

        private void Form_OnRestoreCursor(object sender, EventArgs e)
        {
            try
            {
                Logic.ExcelApp.RestoreCursor();
            }
            catch (Exception exception)
            {
                Log.LogEntry(exception);
            }
        }

        #endregion

        /// <summary>
        /// Reloads the workbook pieces on every call, so a restart picks up changes made in the
        /// workbook. With createDestinationData true, suggested names are built from the form's
        /// current source piece and the given pieces data, which may be null.
        /// </summary>
        private async Task<ReportMultiPiecesAcrossSheetsData> CreateModel(NewPiecesData piecesData = null, bool createDestinationData = true)
        {
            var model = new ReportMultiPiecesAcrossSheetsData();

            WorkbookPieces = await Logic.DetermineWorkbookPieces();
            List<PieceBase> pieces = Suggestion.GetPieces();

            model.PiecesList = pieces.Select(x => x.BaseName).ToList();
            model.ChoicesData.Items = WorkbookPieces;
            model.DifferentProjectData = WorkbookFormulas.DifferentProjectData;
            model.NonPiecePropertiesData = WorkbookFormulas.NonPiecePropertiesData;
            if (createDestinationData)
            {
                model.DestinationData = Suggestion.GetSuggestedNames(Form.SourcePieceName, piecesData, null);
            }

            return model;
        }

        /// <summary>
        /// One entry is built per selected destination piece whose id matches a piece in the
        /// workbook context, and pieces with no match are dropped. Every entry shares the same list
        /// of selected sheet ids. For example, three selected pieces where one id has no match give
        /// two entries.
        /// </summary>
        private List<NewWorkbookInfo> GetReplacements()
        {
            List<string> sheetidsToCopy = Form.GetSelectedSheets().Select(e => e.Id).ToList();
            var replacementModel = new List<NewWorkbookInfo>();
            foreach (PieceData workbook in Form.Model.DestinationData.Pieces)
            {
                if (workbook.Selected)
                {
                    var pieceReplacement = Logic.GetWorkbookContext().Pieces.FirstOrDefault(e => e.Id == workbook.PieceId);

                    if (pieceReplacement != null)
                    {
                        replacementModel.Add(
                            new NewWorkbookInfo
                            {
                                NewWorkbookName = workbook.Name,
                                PieceReplacement = pieceReplacement,
                                SheetIdsToCopy = sheetidsToCopy
                            }
                        );
                    }
                }
            }

            return replacementModel;
        }

        /// <summary>
        /// The overwrite check runs first, and its result decides whether the form shows a warning
        /// in VerifyContinue. Work starts only if the form agrees. The wait cursor set here is
        /// restored by the logic's finish or restore-cursor events.
        /// </summary>
        private async Task Confirm()
        {
            try
            {
                var pieceWorkbook = GetReplacements();

                var showWarning = Logic.OverwritesExistingData(Form.SourcePieceName, pieceWorkbook, Form.PropertiesToReport, IsColumn);

                if (Form.VerifyContinue(showWarning))
                {
                    Logic.ExcelApp.ShowWaitCursor();

                    Form.EnableConfirmButton(false);
                    IsBusy = true;
                    // A new token source per run means a cancel from an earlier run cannot affect
                    // this one.
                    CurrentCancel = new CancellationTokenSource();
                    await Logic.ReplaceInputAcrossSheets(WorkbookFormulas.AvailableFormulas, Form.SourcePieceName, Form.PropertiesToReport, pieceWorkbook, CurrentCancel.Token, IsColumn);
                    // The clipboard is cleared only after the awaited run returns, and only if the
                    // user chose to continue.
                    ClipBoard.Clear();
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        private void Form_OnInsertDirectionClick(object sender, bool columnDirection)
        {
            IsColumn = columnDirection;
        }

        /// <summary>
        /// Order matters here: a cancel already requested is ignored, a busy run is signalled and
        /// left to close the form in Logic_OnFinish, and only an idle dialog closes right away.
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

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        private void Form_FormClosed(object sender, EventArgs e)
        {
            OnClosed?.Invoke(this, e);
        }

        /// <summary>
        /// After a run the cancel and confirm buttons are hidden and the close button is shown. The
        /// finally block always resets the run state even if updating the form throws.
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
            catch (Exception exception)
            {
                Log.LogEntry("Error OnFinish Multipiece Workbook form. ", exception);
            }
            finally
            {
                IsBusy = false;
                // This closes the form for a cancel that Cancel deferred because a run was still
                // going.
                if (CurrentCancel != null && CurrentCancel.IsCancellationRequested)
                {
                   Form.CloseForm();
                }

                CurrentCancel = null;
            }
        }

        /// <summary>
        /// Returns "0%" when either value is zero, which also avoids dividing by zero. Otherwise
        /// the fraction is scaled to a percent and formatted with "###", which rounds to a whole
        /// number: 3 of 8 gives 37.5, shown as "38%".
        /// </summary>
        public string GetProcessPercentage(int progress, int total)
        {
            string processPercentage = "0%";
            if (progress != 0 && total != 0)
            {
                processPercentage = ((1.0 * progress / total) * 100).ToString("###") + "%";
            }
            else
            {
                return processPercentage;
            }
            return processPercentage;
        }

        /// <summary>
        /// Reads args by position: 0 is the piece id, 1 is "Done" when the piece finished, 2 is a
        /// boolean string for in progress, and 3 and 4 are the progress and total counts. For
        /// example, {"p1","","True","3","8"} shows 38% for p1's piece, and {"p1","Done","False"}
        /// marks it finished.
        /// </summary>
        private void Logic_OnUpdate(object sender, string[] args)
        {
            try
            {
                string pieceId = args[0];
                bool isInProcess = Convert.ToBoolean(args[2]);
                bool finished = args[1] == "Done";
                // The piece id is matched against the destination pieces to find the name shown in
                // the status.
                var pieceName = Form.Model.DestinationData.Pieces.Where(x => x.PieceId == args[0]).FirstOrDefault().AvailablePiece;
                if (isInProcess)
                {
                    var processPercentage = GetProcessPercentage(Int32.Parse(args[3]), Int32.Parse(args[4]));
                    Form.SetReportStatus(pieceName, processPercentage);
                }
                else
                { 
                    Form.SetReportStatus_ReportName(pieceName, finished);
                }
            }
            catch (Exception exception)
            {
                Log.LogEntry("Error OnUpdate Multipiece Workbook form. ", exception);
            }
            
           
        }
    }
    /// <summary>
    /// Holds the dialog's state: destination pieces, sheet choices, formulas from another project
    /// or outside piece properties, and the names of the pieces that can be chosen.
    /// </summary>
    public class ReportMultiPiecesAcrossSheetsData 
    {
        public NewPiecesData DestinationData { get; set; }
        public ChoicesData ChoicesData { get; set; }
        public List<IFormula> DifferentProjectData { get; set; }
        public List<IFormula> NonPiecePropertiesData { get; set; }
        public List<string> PiecesList { get; set; }

        /// <summary>
        /// Both members are created here because CreateModel assigns into ChoicesData.Items
        /// directly. The three lists stay null until a caller sets them.
        /// </summary>
        public ReportMultiPiecesAcrossSheetsData()
        {
            DestinationData = new NewPiecesData();
            ChoicesData = new ChoicesData();
        }
    }

    /// <summary>
    /// Texts for every label, button, warning and progress message on the form. GetLangModel fills
    /// them from the language resources.
    /// </summary>
    public class MultiPieceAcrossSheetsLangModel
    {
        public string FormTitle { get; set; }
        public string LblSourceSheet { get; set; }
        public string LblNewPieces { get; set; }
        public string BtnAddPieces { get; set; }
        public string BtnCancel { get; set; }
        public string BtnClose { get; set; }
        public string PiecesToReport { get; set; }
        public string CreationDate { get; set; }
        public string ColumnStatus { get; set; }
        public string SourceInfoAll { get; set; }
        public string SourceInfoSpecific { get; set; }
        public string WarningNoData { get; set; }
        public string WarningSheetNoData { get; set; }
        public string WarningSheetNoRLItems { get; set; }
        public string WarningNotConnectedProject { get; set; }
        public string AtLeastOneHiddenSheet { get; set; }
        public string ErrorTooltip { get; set; }
        public string WarningOutOfRange { get; set; }
        public string LblSourcePiece { get; set; }
        public string LblProperties { get; set; }
        public string ColumnPieceProperties { get; set; }
        public string ColumnControlProperties { get; set; }
        public string LblOrientation { get; set; }
        public string BtnToTheRight { get; set; }
        public string BtnBelow { get; set; }
        public string ProgressSinglePiece { get; set; }
        public string ProgressPieces { get; set; }
        public string ProgressSingularSuccessful { get; set; }
        public string ProgressSuccessful { get; set; }
        public string ProgressFail { get; set; }
        public string WarningOverwriteData { get; set; }
        public string LblNoItems { get; set; }
        public string LblRetrievingPieceInfo { get; set; }
    }


    /// <summary>
    /// Holds a completed count alongside a total count.
    /// </summary>
    public class AddingProgress
    {
        public int Completed { get; set; }
        public int Total { get; set; }
    }
}
