/*
 * Runs the multi-piece form: it reads the active sheet selection, gets the formulas in it from the
 * logic layer, suggests piece rows and their destination ranges, and lets the user change source
 * range, insert direction and destinations via the form or a picker dialog. The handlers share one
 * Form.Model, which they read and rewrite. Confirm turns ticked rows into piece/destination pairs
 * for Logic.ReplaceInput, and Logic's update and finish events drive progress text and buttons.
 * IsBusy and CurrentCancel, shared by Confirm, Cancel and the finish handler, decide whether
 * cancel stops work or closes the form. Open must run first.
 */
using LanroVel.Inspector;
using MiroRel.Controller.Factory;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using MiroRel.Logic.Util;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MiroRel.Controller.Forms.AddPieces;
using MiroRel.Resources.Language;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Controller.Forms
{

    public class MultiPieceReportController
    {
        public event EventHandler OnClosed;
        private IClipboard Clipboard { get; set; }
        private IMultiPiecesReportLogic Logic { get; set; }
        public IMultiPieceReportCellsForm Form { get; set; }
        public IExcelAsyncUtil ExcelAsyncUtilImp { get; set; }
        /// <summary>
        /// Produces the suggested destination ranges and the insert direction from the source
        /// selection.
        /// </summary>
        private MultiPieceDestination Destination { get; set; }
        /// <summary>
        /// Formulas fetched for the current source text; refreshed by CreateModel and
        /// Selection_Change and fed to the piece-name suggestion.
        /// </summary>
        private List<IFormula> SelectedFormulas { get; set; }
        private List<PieceBase> CurrentPieces { get; set; }
        private ISelectCellsController CellsSelectionController { get; set; }

        /// <summary>
        /// Token source for the running ReplaceInput call; created in Confirm and set back to null
        /// in Logic_OnFinish, so a cancellation request left on it makes Cancel return early until
        /// then.
        /// </summary>
        private CancellationTokenSource CurrentCancel { get; set; }
        /// <summary>
        /// True while ReplaceInput may be running; set in Confirm and cleared by the confirm,
        /// cancel and finish handlers, it makes Cancel request cancellation instead of closing the
        /// form.
        /// </summary>
        private bool IsBusy { get; set; }
        /// <summary>
        /// Native window created in Open and passed as owner to each cell-picker dialog.
        /// </summary>
        private IExcelNativeWindow OwnerSelectForm { get; set; }
        /// <summary>
        /// Localized warning texts copied from the language model in OnOpen and used by the
        /// source-range tooltips; null until then.
        /// </summary>
        public string WarningValidRange { get; set; }
        public string WarningValidCells { get; set; }
        private IViewFactory ViewFactory { get; set; }
        #region Constructors
        /// <summary>
        /// Production constructor: binds the logic to the workbook that is active at construction
        /// time and leaves Form null so Open creates it from the model it builds.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public MultiPieceReportController(IViewFactory viewFactory)
        {
            ViewFactory = viewFactory;
            Form = null;
            Logic = new MultiPieceReportLogic(ObmeVoApp.App.ActiveWorkbook);
            CurrentPieces = new List<PieceBase>();
            Destination = new MultiPieceDestination();
            ExcelAsyncUtilImp = new ExcelAsyncUtilImp();
            Clipboard = ViewFactory.CreateClipBoard();
        }

        #endregion Constructors
        #region Methods
        /// <summary>
        /// Constructor with injected logic and form; Open then keeps the given form. Unlike the
        /// other constructor it leaves ExcelAsyncUtilImp unassigned.
        /// </summary>
        public MultiPieceReportController(IMultiPiecesReportLogic logic, IMultiPieceReportCellsForm form, IViewFactory factory)
        {
            ViewFactory = factory;
            Form = form;
            Logic = logic;
            CurrentPieces = new List<PieceBase>();
            Destination = new MultiPieceDestination();
            Clipboard = ViewFactory.CreateClipBoard();
        }

        /// <summary>
        /// Shows the form for the current selection. A selection flagged by IsAllRangeSelected gets
        /// a message box and then an exception, so callers must handle that; otherwise it builds
        /// the model, the form and the picker owner window before OnOpen wires and shows
        /// everything.
        /// </summary>
        public void Open()
        {
            if (IsAllRangeSelected())
            {
                ViewFactory.CreatePolyMessageBox().Show(language.RL0100, language.RL0037);
                throw new Exception("Error: All range selected on Add Pieces > Selected Cells");
            }

            try
            {
                // The model is built before the form so a newly created form gets it; an injected
                // form is kept, and this model is not passed to it.
                var model = CreateModel();

                Form = Form ?? ViewFactory.CreateMultiPieceReportCellsForm(model);

                CurrentPieces = Logic.ReportWorkbook.Context.Pieces;

                OwnerSelectForm = ViewFactory.CreateNativeWindow();

                OnOpen();
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Wires handlers, applies texts and shows the form; safe to repeat for subscriptions
        /// because of the detach-then-attach pattern below.
        /// </summary>
        public void OnOpen()
        {
            // Removing each handler before adding it keeps one subscription per event, so a
            // repeated OnOpen does not make handlers fire twice.
            Form.OnSelectCells -= Form_OnSelectCells;
            Form.OnSelectCells += Form_OnSelectCells;
            Form.OnSelectDestinationCells -= Form_OnSelectDestinationCells;
            Form.OnSelectDestinationCells += Form_OnSelectDestinationCells;
            Form.OnUpdateDestinationCells -= Form_OnUpdateDestinationCells;
            Form.OnUpdateDestinationCells += Form_OnUpdateDestinationCells;
            Form.OnInsertDirectionClick -= Form_OnInsertDirectionClick;
            Form.OnInsertDirectionClick += Form_OnInsertDirectionClick;
            Form.OnSelectedCellsEdited -= Form_OnSelectedCellsEdited;
            Form.OnSelectedCellsEdited += Form_OnSelectedCellsEdited;
            Form.OnSelectedCellsPressEnter -= Form_OnSelectedCellsPressEnter;
            Form.OnSelectedCellsPressEnter += Form_OnSelectedCellsPressEnter;
            Logic.OnRestoreCursor -= Form_OnRestoreCursor;
            Logic.OnRestoreCursor += Form_OnRestoreCursor;
            Form.OnMultiPieceFormClosed -= Form_FormClosed;
            Form.OnMultiPieceFormClosed += Form_FormClosed;
            Form.OnClickConfirm -= Form_OnClickConfirm;
            Form.OnClickConfirm += Form_OnClickConfirm;
            Form.OnCancel -= Form_OnCancel;
            Form.OnCancel += Form_OnCancel;
            Form.OnTyping -= Form_OnTyping;
            Form.OnTyping += Form_OnTyping;
            Logic.OnFinish -= Logic_OnFinish;
            Logic.OnFinish += Logic_OnFinish;
            Logic.OnUpdate -= Logic_OnUpdate;
            Logic.OnUpdate += Logic_OnUpdate;

            // The two warnings are kept on the controller so validation handlers can show them
            // without reading back from the form.
            MultiPieceCellLangModel langModel = GetLangModel();
            this.WarningValidCells = langModel.WarningValidCells;
            this.WarningValidRange = langModel.WarningValidRange;
            Form.SetLangModel(langModel);

            // Adds the out-of-range warning before the form becomes visible.
            if (Logic.ReportWorkbook.PiecesOutOfRange)
            {
                Form.DrawWarning();
            }

            // Shown last, after handlers and texts are in place.
            Form.ShowForm();
        }

        /// <summary>
        /// Maps each form text to its language resource entry.
        /// </summary>
        private MultiPieceCellLangModel GetLangModel()
        {
            return new MultiPieceCellLangModel()
            {
                FormTitle = language.RL0073,
                LblSourceCells = language.RL0074,
                LblDestinationCells = language.RL0086,
                BtnAddCells = language.RL0051,
                BtnCancel = language.RL0011,
                BtnClose = language.RL0012,
                AvailablePieces = language.RL0059,
                DestinationCell = language.RL0075,
                CreationDate = language.RL0268,
                ColumnStatus = language.RL0062,
                LblOrientation = language.RL0250,
                BtnToTheRight = language.RL0251,
                BtnBelow = language.RL0252,
                TooltipMsgDirectionByColumn = language.RL0106,
                TooltipMsgDirectionByRow = language.RL0107,
                TooltipMsgResourceCells = language.RL0237,
                LblWarningManyPieces = language.RL0078,
                LblWarningEmptyCells = language.RL0109,
                WarningValidRange = language.RL0100,
                WarningValidCells = language.RL0101,
                WarningOutOfRange = language.RL0228
            };
        }


        /// <summary>
        /// Handles source-range text from the form: text that parses rebuilds the model through
        /// Selection_Change; anything else only shows the valid-range tooltip and keeps the old
        /// model.
        /// </summary>
        private void OnSelectedCellsEdited(string newSelection)
        {
            var selection = newSelection;

            if (CanConvertStringToRange(selection, out _))
            {
                Selection_Change(selection);
            }
            else
            {
                Form.ShowToolTipWarningSelectedCells(WarningValidRange);
            }
        }

        /// <summary>
        /// Returns false instead of throwing for any text the active sheet cannot parse;
        /// rangeSelection is then null.
        /// </summary>
        private bool CanConvertStringToRange(string rangestring, out RangeSelection rangeSelection)
        {
            rangeSelection = null;
            try
            {
                rangeSelection = ConvertStringRange(rangestring);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both conversions go through the active sheet, so range text is read against whichever
        /// sheet is active at call time.
        /// </summary>
        private RangeSelection ConvertStringRange(string rangestring)
        {
            return Logic.ReportWorkbook.ActiveSheet.GetRangeFromString(rangestring);
        }

        private string ConvertRangeToString(RangeSelection range)
        {
            return Logic.ReportWorkbook.ActiveSheet.GetStringFromRange(range);
        }

        /// <summary>
        /// Replaces model.NewPiecesData.Destinations with one entry per range the destination
        /// helper suggests for the piece count and direction, and returns the same NewPiecesData
        /// object it changed, so manual destination edits are lost. CreateReplacements reads
        /// Destinations by piece index, so entry i must belong to piece i.
        /// </summary>
        private NewPiecesData SuggestCells(InsertDirection direction, ReportMultiPiecesData model)
        {
            var pieces = model.NewPiecesData.Pieces;
            List<DestinationData> destinations = new List<DestinationData>();
            RangeSelection currentSelectRange = ConvertStringRange(model.SourceInfoData.SelectedCells);

            var listDestinationCells = Destination.SuggestDestinations(currentSelectRange, model.NewPiecesData.Pieces.Count, direction);

            for (var i = 0; i < listDestinationCells.Count; i++)
            {
                var destinationRange = listDestinationCells[i];

                // The destination cell is the one-cell range at the suggested range's top-left: a
                // range starting at column 3, row 5 gives first and last column 3, first and last
                // row 5.
                var destinationCellRangeSelection = new RangeSelection()
                {
                    IndexFirstColumn = destinationRange.IndexFirstColumn,
                    IndexFirstRow = destinationRange.IndexFirstRow,
                    IndexLastColumn = destinationRange.IndexFirstColumn,
                    IndexLastRow = destinationRange.IndexFirstRow
                };

                var destinationCellStr = ConvertRangeToString(destinationCellRangeSelection);
                var destinationRangeStr = ConvertRangeToString(destinationRange);
                destinations.Add(new DestinationData() { DestinationCell = destinationCellStr, DestinationRange = destinationRangeStr });
            }
            model.NewPiecesData.Destinations = destinations;
            return model.NewPiecesData;
        }

        /// <summary>
        /// Lets the destination helper choose the direction from the shape of the source selection,
        /// then delegates to the overload that takes a direction.
        /// </summary>
        private NewPiecesData SuggestCells(ReportMultiPiecesData model)
        {

            RangeSelection currentSelectRange = ConvertStringRange(model.SourceInfoData.SelectedCells);
            var direction = Destination.DetermineInsertDirection(currentSelectRange);

            SuggestCells(direction, model);
            return model.NewPiecesData;
        }

        /// <summary>
        /// Builds the initial model from the sheet selection. Piece rows must exist before
        /// SuggestCells runs, because the number of suggested destinations comes from Pieces.Count.
        /// </summary>
        private ReportMultiPiecesData CreateModel()
        {
            var model = new ReportMultiPiecesData();

            model.SourceInfoData.SelectedCells = GetSelectedCells();
            // RangeHasUDFs comes from GetSelectedFormulas(), which takes no range argument, while
            // SelectedFormulas below is fetched for the selection text.
            if (Logic.ReportWorkbook.GetSelectedFormulas().Count > 0)
            {
                model.SourceInfoData.RangeHasUDFs = true;
            }
            else
            {
                model.SourceInfoData.RangeHasUDFs = false;
            }
            SelectedFormulas = this.Logic.GetSelectedFormulasAsync(model.SourceInfoData.SelectedCells);
            model.NewPiecesData = GetSuggestedNames(SelectedFormulas, Logic.GetAllFormulas());
            // The warning is set when the selected formulas point at more than one distinct piece.
            if (MultiplePiecesinUDFs(Logic.ReportWorkbook.Context.Pieces))
            {
                model.SourceInfoData.DisplayWarning = true;
            }
            else
            {
                model.SourceInfoData.DisplayWarning = false;
            }
            model.NewPiecesData = SuggestCells(model);
            return model;
        }

        /// <summary>
        /// Turns the form rows into replacement jobs. A row yields one only when its PieceId
        /// matches a piece in the workbook context, it is ticked, and its destination cell text is
        /// not null or empty; the job targets the top-left destination cell, not the whole range.
        /// </summary>
        private List<ReplaceInfo> CreateReplacements()
        {
            ReportMultiPiecesData model = Form.Model;
            List<PieceBase> currentPieces = Logic.ReportWorkbook.Context.Pieces;
            List<ReplaceInfo> replacements = new List<ReplaceInfo>();

            for (int indexPiece = 0; indexPiece < model.NewPiecesData.Pieces.Count; indexPiece++)
            {
                PieceData pieceInfo = model.NewPiecesData.Pieces[indexPiece];
                PieceBase currentPiece = currentPieces.FirstOrDefault(e => e.Id == pieceInfo.PieceId);

                DestinationData destinationCell = model.NewPiecesData.Destinations[indexPiece];

                if (currentPiece != null && pieceInfo.Selected && !string.IsNullOrEmpty(destinationCell.DestinationCell))
                {
                    var replaceInfo = new ReplaceInfo()
                    {
                        Destiny = destinationCell.DestinationCell,
                        Piece = currentPiece
                    };

                    replacements.Add(replaceInfo);
                }
            }
            return replacements;
        }

        /// <summary>
        /// Runs the replacement for the ticked rows. Failures are logged, not rethrown, and the
        /// finally block restores the cursor; IsBusy is reset by the caller and by Logic_OnFinish,
        /// not here.
        /// </summary>
        public async Task Confirm()
        {
            try
            {
                ShowWaitCursor();
                Form.EnableConfirmButton(false);
                string selectedCells = Form.Model.SourceInfoData.SelectedCells;
                List<ReplaceInfo> replacements = CreateReplacements();

                // The busy flag and a fresh token are set just before the awaited call, so a
                // Cancel during the run cancels this token instead of closing the form.
                IsBusy = true;
                CurrentCancel = new CancellationTokenSource();
                await Logic.ReplaceInput(selectedCells, replacements, CurrentCancel.Token);
                // The clipboard is cleared only after ReplaceInput completes without throwing.
                Clipboard.Clear();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
            finally
            {
                RestoreCursor();
            }
        }

        /// <summary>
        /// Once cancellation has been requested, further calls do nothing until Logic_OnFinish
        /// clears the token. While busy it only requests cancellation and Logic_OnFinish closes the
        /// form afterwards; when idle it closes the form at once.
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
            }
            else
            {
                Form.CloseForm();
            }
        }

        /// <summary>
        /// Flags the selection when the text after its first colon is exactly "1048576"; text with
        /// no colon, such as the " -" failure value, or any other second part passes.
        /// </summary>
        private bool IsAllRangeSelected()
        {
            var selected = GetSelectedCells().Split(':');
            if (selected.Length > 1 && selected[1].Equals("1048576")) { return true; }
            return false;
        }

        /// <summary>
        /// Formats progress with the custom pattern "###.##" in the current culture; a zero
        /// progress or total gives "0%". Example: 1 of 3 gives 33.333…, printed "33.33%"; 3 of 3
        /// gives "100%"; 1 of 200 gives 0.5, printed ".5%" because the pattern forces no leading
        /// digit.
        /// </summary>
        public string GetProcessPercentage(int progress, int total)
        {
            var str = "0%";
            if (progress != 0 && total != 0)
            {
                str = ((1.00 * progress / total) * 100).ToString("###.##") + "%";
            }
            else
            {
                return str;
            }

            return str;
        }
        #endregion Methods

        #region Handlers
        /// <summary>
        /// Validates the source text carried by the event; form events are disabled and Confirm
        /// awaited only when it parses. As an async void handler it catches and logs errors itself
        /// so none leave the event.
        /// </summary>
        private async void Form_OnClickConfirm(object sender, ConfirmEventParams e)
        {
            try
            {
                string selectedCells = e.SelectedCells;

                if (CanConvertStringToRange(selectedCells, out _))
                {
                    Form.DisableFormEvents();
                    await Confirm();
                }
                else
                {
                    Form.ShowToolTipWarningSelectedCells(WarningValidCells);
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
            finally
            {
                // Runs after Confirm ends or fails and also for invalid text, so this path leaves
                // IsBusy false.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Clears IsBusy after Cancel; a cancellation already requested stays on CurrentCancel, so
        /// further cancel clicks return early until the run finishes.
        /// </summary>
        private void Form_OnCancel(object sender, EventArgs e)
        {
            try
            {
                Cancel();
                IsBusy = false;
            }
            catch (Exception ex)
            {
               Log.LogEntry(ex);
            }
        }

        private void Form_OnTyping(object sender, EventArgs e)
        {
            // Reads the sender's Text property by reflection, so the sender must expose one; this
            // lookup sits outside the try block. Each keystroke selects the typed range on the
            // active sheet, and text that fails to select is ignored.
            object text = sender.GetType().GetProperty("Text").GetValue(sender);

            try
            {
                Logic.ReportWorkbook.ActiveSheet.SelectRange(text.ToString());
            }
            catch (Exception)
            {
                //texto invalido
            }
        }

        /// <summary>
        /// Relays the form close to OnClosed subscribers, with the controller as sender.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void Form_FormClosed(object sender, EventArgs e)
        {
            if (OnClosed != null)
            {
                OnClosed(this, e);
            }
        }
        private void Form_OnRestoreCursor(object sender, EventArgs e)
        {
            RestoreCursor();
        }

        /// <summary>
        /// Recomputes all destinations for the direction the user clicked, instead of the one
        /// derived from the selection shape, then redraws the piece grid; manual destination edits
        /// are replaced.
        /// </summary>
        private void Form_OnInsertDirectionClick(object sender, InsertDirection e)
        {
            try
            {
                Form.Model.NewPiecesData = SuggestCells(e, Form.Model);
                Form.RenderNewPieces();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Enter reprocesses the text even when it equals the current selection, unlike the edit
        /// handler below.
        /// </summary>
        private void Form_OnSelectedCellsPressEnter(object sender, SelectedCellsEdited e)
        {
            OnSelectedCellsEdited(e.SelectedCells);
        }

        private void Form_OnSelectedCellsEdited(object sender, SelectedCellsEdited e)
        {
            // Skips rebuilding when the text is unchanged, which keeps the current rows and
            // destination edits.
            if (Form.Model.SourceInfoData.SelectedCells == e.SelectedCells)
            {
                return;
            }
            OnSelectedCellsEdited(e.SelectedCells);
        }

        /// <summary>
        /// Called by the logic when a run ends: of the three buttons, only close is left visible.
        /// </summary>
        private void Logic_OnFinish(object sender, EventArgs e)
        {
            try
            {
                RestoreCursor();

                Form.ShowCancelButton(false);
                Form.ShowCloseButton(true);
                Form.ShowConfirmButton(false);
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error OnFinish Multipiece Cells form. " , ex);
            }
            finally
            {
                // The finally runs even if updating the buttons fails. A cancellation requested
                // during the run closes the form here; clearing CurrentCancel lets the next Cancel
                // act again.
                IsBusy = false;
                if (CurrentCancel != null && CurrentCancel.IsCancellationRequested)
                {
                    Form.CloseForm();
                }
                CurrentCancel = null;
            }
        }

        /// <summary>
        /// args as read here: [0] piece id, [1] status where "Done" marks the report finished, [2]
        /// "True" or "False" choosing progress mode, [3] progress and [4] total. Progress mode
        /// shows a percentage from GetProcessPercentage; otherwise the report name with its
        /// finished state. Unparsable values and an id with no matching row throw and are only
        /// logged.
        /// </summary>
        private void Logic_OnUpdate(object sender, string[] args)
        {
            try
            {
                var pieceIndex = args[0];
                var progressBarUpdate = Convert.ToBoolean(args[2]);
                var reportHasFinished = args[1] == "Done";

                var pieceName = Form.Model.
                NewPiecesData.Pieces.
                    FirstOrDefault(x => x.PieceId == args[0]).AvailablePiece;

                if (progressBarUpdate)
                {
                    var processPercentage = GetProcessPercentage(int.Parse(args[3]), int.Parse(args[4]));
                    Form.SetReportStatus(pieceName, processPercentage);
                }
                else
                {
                    Form.SetReportStatus_ReportName(pieceName, reportHasFinished);
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error OnUpdate Multipiece Cells form. ", ex);
            }
        }
        #endregion Handlers

        private void ShowWaitCursor()
        {
            Logic.ExcelApp.ShowWaitCursor();
        }

        private void RestoreCursor()
        {
            Logic.ExcelApp.RestoreCursor();
        }
       
        /// <summary>
        /// Returns the active sheet's selection text, or " -" when reading it throws; that value
        /// has no colon, so IsAllRangeSelected lets it through.
        /// </summary>
        private string GetSelectedCells()
        {
            try
            {
                return Logic.ReportWorkbook.ActiveSheet.GetSelection();
            }
            catch (Exception )
            {
                return  " -";
            }
        }

        /// <summary>
        /// Hides the form and opens a new source-range picker seeded with the sheet's current
        /// selection at the form's position. OK rebuilds the model through Selection_Change;
        /// closing tears the picker down and shows the form again.
        /// </summary>
        private void Form_OnSelectCells(object sender, EventArgs e)
        {
            Form.HideForm();
            var currentSelected = GetSelectedCells();
            CellsSelectionController = new SelectCellsController(currentSelected, Form.GetFormLocation(), Logic.ReportWorkbook, ViewFactory);
            CellsSelectionController.OnClosed += SelectCellsForm_OnClosed;
            CellsSelectionController.OnOk += SelectCellsForm_OnOk;
            CellsSelectionController.Open(OwnerSelectForm);
        }

        /// <summary>
        /// Shared close handler for both pickers: detaches, destroys and drops the picker,
        /// reselects the model's source range on the sheet so it matches the form, then shows and
        /// redraws the form. The null check makes a second close event do nothing.
        /// </summary>
        private void SelectCellsForm_OnClosed(object sender, EventArgs e)
        {
            if (this.CellsSelectionController != null)
            {
                this.CellsSelectionController.OnClosed -= SelectCellsForm_OnClosed;
                this.CellsSelectionController.Destroy();
                this.CellsSelectionController = null;
                var currentSelectedRange = Form.Model.SourceInfoData.SelectedCells;
                Logic.ReportWorkbook.ActiveSheet.SelectRange(currentSelectedRange);
                Form.ShowForm();

                // Rendering can fail when the form has already been closed; that error is ignored.
                try
                {
                    Form.Render();
                }
                catch (Exception)
                {
                    //form closed
                }              
            }
        }

        private void SelectCellsForm_OnOk(object sender, EventArgs e)
        {
            // Guards against a picker already dropped by SelectCellsForm_OnClosed.
            if (this.CellsSelectionController != null)
            {
                Selection_Change(this.CellsSelectionController.SelCells);
            }
        }

        /// <summary>
        /// Applies a new source range: refreshes the UDF flag, the multi-piece warning, the
        /// selected formulas and the suggested piece rows, then regenerates destinations for them,
        /// so the previous rows and destination edits are replaced. Render errors are ignored, and
        /// focus is reset afterwards.
        /// </summary>
        private void Selection_Change(string target)
        {
            Form.Model.SourceInfoData.SelectedCells = target;
            if (Logic.ReportWorkbook.GetSelectedFormulas().Count > 0)
            {
                Form.Model.SourceInfoData.RangeHasUDFs = true;
            }
            else
            {
                Form.Model.SourceInfoData.RangeHasUDFs = false;
            }

            if (MultiplePiecesinUDFs(Logic.ReportWorkbook.Context.Pieces))
            {
                Form.Model.SourceInfoData.DisplayWarning = true;
            }
            else
            {
                Form.Model.SourceInfoData.DisplayWarning = false;
            }
            SelectedFormulas = this.Logic.GetSelectedFormulasAsync(Form.Model.SourceInfoData.SelectedCells);
            Form.Model.NewPiecesData = GetSuggestedNames(SelectedFormulas, Logic.GetAllFormulas());
            ConvertStringRange(target);

            Form.Model.NewPiecesData = SuggestCells(Form.Model);

            try
            {
                Form.Render();
            }
            catch (Exception)
            {
                //Form close
            }

            Form.ResetFocus();
        }

        #region Helpers

        /// <summary>
        /// A new suggestion helper is built on each call; the returned object replaces the model's
        /// NewPiecesData, and SuggestCells fills its destinations afterwards.
        /// </summary>
        private NewPiecesData GetSuggestedNames(List<IFormula> selectedFormulas, List<IFormula> allFormulas)
        {

            var suggestedPiecesByRange = new SuggestedPiecesByRange(Logic);
            return suggestedPiecesByRange.GetSuggestedNames(selectedFormulas, allFormulas);

        }

        /// <summary>
        /// Reports whether the selected formulas refer to more than one distinct piece. Each
        /// non-null reference is resolved to a piece id, first by Id, then by BaseName; an
        /// unresolved one counts as the empty string. It returns true as soon as a second distinct
        /// id appears, and false otherwise, including when anything in the loop throws.
        /// </summary>
        private bool MultiplePiecesinUDFs(List<PieceBase> piecesData)
        {

            List<string> piecesOnRange;
            try
            {
                piecesOnRange = new List<string>();
                var udfs = Logic.ReportWorkbook.GetSelectedFormulas();

                for (int k = 0; k < udfs.Count; k++)
                {
                    if (udfs[k].Context.PieceIdOrName != null)
                    {

                        // A formula with fewer than three Params throws here, which ends the
                        // method with false.
                        var pieceName = udfs[k].Params[2];
                        var pieceId = string.Empty;

                        var pieceData = piecesData.FirstOrDefault(e => e.Id == udfs[k].Context.PieceIdOrName);

                        if (pieceData != null)
                        {
                            pieceId = pieceData.Id;

                        }
                        else
                        {
                            pieceData = piecesData.FirstOrDefault(e => e.BaseName == udfs[k].Context.PieceIdOrName);

                            if (pieceData != null)
                            {
                                pieceId = pieceData.Id;
                            }
                        }

                        // Example: references to piece A by id, to piece A by base name, and to
                        // piece B resolve to A, A, B; the second A is a duplicate, B makes two
                        // distinct ids, so the result is true. One known piece plus one unresolved
                        // reference also makes two.
                        if (piecesOnRange.FirstOrDefault(e => e == pieceId) == null)
                        {
                            piecesOnRange.Add(pieceId);

                            if (piecesOnRange.Count > 1)
                            {
                                return true;
                            }
                        }
                    }

                }




            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Moves the row's destination so its top-left is the typed cell while keeping the size of
        /// the stored destination range. Text that does not parse only shows the valid-cells
        /// tooltip; stored range text that does not parse makes ConvertStringRange throw to the
        /// caller.
        /// </summary>
        private void UpdateDestinationCell(int pieceIndex, string destinationCellStr)
        {

            var pieceInfo = Form.Model.NewPiecesData.Pieces[pieceIndex];
            var destinationInfo = Form.Model.NewPiecesData.Destinations[pieceIndex];

            if (CanConvertStringToRange(destinationCellStr, out RangeSelection currentDestinationCell))
            {
                RangeSelection destinationRange = ConvertStringRange(destinationInfo.DestinationRange);

                // Example: stored range 3 columns by 2 rows and new cell at column 5, row 10 give
                // last column 5+3-1 = 7 and last row 10+2-1 = 11.
                var destinationRangeSelection = new RangeSelection()
                {
                    IndexFirstColumn = currentDestinationCell.IndexFirstColumn,
                    IndexFirstRow = currentDestinationCell.IndexFirstRow,
                    IndexLastColumn = currentDestinationCell.IndexFirstColumn + destinationRange.Cols - 1,
                    IndexLastRow = currentDestinationCell.IndexFirstRow + destinationRange.Rows - 1
                };

                destinationInfo.DestinationCell = destinationCellStr;
                destinationInfo.DestinationRange = ConvertRangeToString(destinationRangeSelection);
            }
            else
            {
                Form.ShowToolTipWarningGrid(language.RL0101);
            }
        }

        #endregion Helpers

        private void Form_OnUpdateDestinationCells(object sender, UpdateDestinationCellEvent e)
        {
            try
            {
                // Upper-cased before validation, so the stored destination cell text is upper
                // case.
                string destinationCell = e.DestinationCellNewValue.ToUpper();

                UpdateDestinationCell(e.IndexPiece, destinationCell);
                Form.RenderNewPieces();
            }
            catch (Exception ex)
            {

                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Stores the clicked row in CurrentRow so the picker's OK knows which destination to
        /// change, then hides the form and opens a destination picker seeded with that row's first
        /// destination cell and its piece name.
        /// </summary>
        private void Form_OnSelectDestinationCells(object sender, GridCellEvent e)
        {
            Form.Model.NewPiecesData.CurrentRow = e.RowIndex;
            Form.HideForm();
            var currentSelected = e.FirstDestinationCell;
            CellsSelectionController = new SelectCellsController(currentSelected, Form.GetFormLocation(), false, Form.Model.NewPiecesData.Pieces[e.RowIndex].AvailablePiece, Logic.ReportWorkbook, ViewFactory);
            CellsSelectionController.OnClosed += SelectCellsForm_OnClosed;
            CellsSelectionController.OnOk += SelectDestinationCellForm_OnOk;
            CellsSelectionController.Open(OwnerSelectForm);
        }

        private void SelectDestinationCellForm_OnOk(object sender, EventArgs e)
        {
            if (this.CellsSelectionController != null)
            {
                SelectionDestinationChanged(this.CellsSelectionController.SelCells);
            }
        }

        /// <summary>
        /// A CurrentRow of -1 means no row was chosen, so only the redraw happens. Any error,
        /// including parse errors from UpdateDestinationCell, is swallowed.
        /// </summary>
        private void SelectionDestinationChanged(string target)
        {
            try
            {
                if (Form.Model.NewPiecesData.CurrentRow != -1)
                {
                    // Only the text before the first colon is used, so a multi-cell pick moves the
                    // destination to its first cell.
                    var selCell = target.Split(':')[0];
                    UpdateDestinationCell(Form.Model.NewPiecesData.CurrentRow, selCell);
                }
                Form.Render();
            }
            catch (Exception)
            {
                //Form closed
            }

        }
    }
}
