/*
 * Builds the dialog model from the logic's scan of the workbook, creates the form through the view
 * factory and wires form and logic events to this controller. Confirm checks the new sheet names,
 * then starts the copy with a fresh cancellation token. The logic's update events fill each
 * piece's status row, and its finish event swaps the buttons. IsBusy and CurrentCancel are shared
 * by Confirm, Cancel and Logic_OnFinish: they decide whether a cancel only stops the run or closes
 * the form. Open must run before any form event, because OnOpen is where the handlers are
 * attached.
 */
using LanroVel.Inspector;
using MiroRel.Controller.Factory;
using MiroRel.Controller.Forms.AddPieces;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using MiroRel.Logic.Util;
using MiroRel.Resources.Language;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// Drives the form that copies one source sheet into a new sheet per selected piece, with
    /// progress, cancel and close handled here.
    /// </summary>
    public class MultiPieceReportSheetsController : LogicBase
    {
        /// <summary>
        /// Raised with the form's own event args once the form reports that it closed.
        /// </summary>
        public event EventHandler OnClosed;

        public IMultiPieceReportSheetsForm Form { get; set; }

        public IExcelAsyncUtil ExcelAsyncUtilImp { get; set; }

        private IMultiPiecesReportLogic Logic { get; set; }

        /// <summary>
        /// Sheets with their pieces as found when the form opened.
        /// </summary>
        private List<PiecesPerSheet> SheetPieces { get; set; }

        /// <summary>
        /// Created anew by each Confirm run and reset to null in Logic_OnFinish; a cancel requested
        /// on it tells Logic_OnFinish to close the form.
        /// </summary>
        private CancellationTokenSource CurrentCancel { get; set; }

        /// <summary>
        /// True while new sheets are being created.
        /// </summary>
        private bool IsBusy { get; set; }

        private IViewFactory ViewFactory { get; set; }

        /// <summary>
        /// Cleared after each copy run that returns without throwing.
        /// </summary>
        private IClipboard ClipBoard { get; set; }

        [ExcludeFromCodeCoverage]
        public MultiPieceReportSheetsController(IViewFactory viewFactory)
        {
            this.ViewFactory = viewFactory;

            Form = null;
            // Bound to the workbook active when the controller is built, as its siblings are.
            this.Logic = new MultiPieceReportLogic(ObmeVoApp.App.ActiveWorkbook);
            ExcelAsyncUtilImp = new ExcelAsyncUtilImp();
            ClipBoard = viewFactory.CreateClipBoard();
        }

        /// <summary>
        /// Takes the form directly, so a caller can run OnOpen without Open; ExcelAsyncUtilImp is
        /// left unset here.
        /// </summary>
        public MultiPieceReportSheetsController(IMultiPiecesReportLogic logic, IMultiPieceReportSheetsForm form, IViewFactory factory)
        {
            this.ViewFactory = factory;
            Form = form;
            this.Logic = logic;
            ClipBoard = ViewFactory.CreateClipBoard();
        }

        public async Task Open()
        {
            // The model comes first because the factory builds the form from it.
            var model = await CreateModel();

            Form = ViewFactory.CreateMultiPieceReportSheetsForm(model);
            OnOpen();
        }

        public void OnOpen()
        {
            // Each handler is removed before it is added, so calling OnOpen twice still leaves one
            // subscription per event and no handler runs twice.
            Form.OnClosedForm -= Form_FormClosed;
            Form.OnClosedForm += Form_FormClosed;

            Form.OnClickConfirm -= Form_OnClickConfirm;
            Form.OnClickConfirm += Form_OnClickConfirm;

            Form.OnSelectedSheetChanged -= Form_OnSelectedSheetChanged;
            Form.OnSelectedSheetChanged += Form_OnSelectedSheetChanged;

            Form.OnCancel -= Form_OnCancel;
            Form.OnCancel += Form_OnCancel;

            Logic.OnRestoreCursor -= Form_OnRestoreCursor;
            Logic.OnRestoreCursor += Form_OnRestoreCursor;

            Logic.OnFinish -= Logic_OnFinish;
            Logic.OnFinish += Logic_OnFinish;

            Logic.OnUpdate -= Logic_OnUpdate;
            Logic.OnUpdate += Logic_OnUpdate;

            Form.SetLangModel(GetLangModel());
            // The warning is drawn before the form is shown, and only when the workbook reports
            // pieces out of range.
            if (Logic.ReportWorkbook.PiecesOutOfRange) Form.DrawWarning();
            Form.ShowForm();
        }

        /// <summary>
        /// Fields shared with the sibling dialogs take the same texts as there.
        /// </summary>
        private MultiPieceSheetLangModel GetLangModel()
        {
            return new MultiPieceSheetLangModel()
            {
                FormTitle = language.RL0053,
                LblSourceSheet = language.RL0070,
                LblNewSheets = language.RL0246,
                BtnAddSheets = language.RL0051,
                BtnCancel = language.RL0011,
                BtnClose = language.RL0012,
                PiecesToReport = language.RL0059,
                NewSheetNames = language.RL0060,
                CreationDate = language.RL0268,
                ColumnStatus = language.RL0062,
                WarningNoData = language.RL0108,
                WarningManyPieces = language.RL0078,
                WarningNotConnectedProject = language.RL0207,
                DescriptionNoPieces = language.RL0105,
                ErrorTooltip = language.RL0083,
                WarningOutOfRange = language.RL0228,
                SelectedHiddenSheet = language.RL0255
            };
        }

        /// <summary>
        /// The source choices start on the active sheet; the suggested pieces are those not
        /// already on it.
        /// </summary>
        private async Task<ReportMultiPiecesSheetsData> CreateModel()
        {
            var model = new ReportMultiPiecesSheetsData();
            SheetPieces = await Logic.DetermineSheetPieces();
            model.ChoicesData.Items = SheetPieces;
            model.ChoicesData.ActiveSheet = Logic.ReportWorkbook.ActiveSheet.Name;
            // When the active sheet is not among the items, FindIndex gives -1, which
            // GetSuggestedNames and GetCurrentWarnings treat as no sheet chosen.
            model.ChoicesData.SelectedIndex = SheetPieces.FindIndex(e => e.Sheet.Name == model.ChoicesData.ActiveSheet);
            model.DifferentProjectData = Logic.GetDifferentProjectData();
            model.DestinationData = GetSuggestedNames(model.ChoicesData);
            return model;
        }

        private NewPiecesData GetSuggestedNames(ChoicesData choicesData)
        {
            var generator = new SuggestedPiecesBySheet(Logic);
            int index = choicesData.SelectedIndex;
            // An index outside Items, such as -1, hands null to the generator as the chosen sheet.
            PiecesPerSheet selected = index >= 0 && index < choicesData.Items.Count ? choicesData.Items[index] : null;
            return generator.GetSuggestedNames(choicesData.Items, selected);
        }

        private void Form_OnSelectedSheetChanged(object sender, EventArgs e)
        {
            try
            {
                // Reads the choice from the form's current model, so the suggestions follow the
                // sheet the user has just picked.
                Form.SetNewDestinationPieceData(GetSuggestedNames(Form.Model.ChoicesData));
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// This is an async void event handler, so nothing can await it; the catch keeps exceptions
        /// from Confirm from escaping into the form's event loop.
        /// </summary>
        private async void Form_OnClickConfirm(object sender, EventArgs e)
        {
            try
            {
                await Confirm();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// One entry per selected row whose piece is still in the workbook context.
        /// </summary>
        private List<NewSheetInfo> GetReplacements()
        {
            var result = new List<NewSheetInfo>();
            foreach (var sheet in Form.Model.DestinationData.Pieces.Where(e => e.Selected))
            {
                // The piece is looked up by id in the current workbook context; a selected row
                // whose piece is no longer there is dropped without stopping the others.
                PieceBase piece = Logic.GetWorkbookContext().Pieces.FirstOrDefault(e => e.Id == sheet.PieceId);
                if (piece != null)
                {
                    result.Add(new NewSheetInfo() { PieceBase = piece, NewSheetName = sheet.Name });
                }
            }

            return result;
        }

        /// <summary>
        /// Name validation stops at the first name with restricted values, before anything is
        /// copied.
        /// </summary>
        private async Task Confirm()
        {
            try
            {
                Logic.ExcelApp.ShowWaitCursor();

                var choices = Form.Model.ChoicesData;
                var sourceSheet = choices.Items[choices.SelectedIndex].Sheet;
                var replacements = GetReplacements();

                foreach (var nsi in replacements)
                {
                    // On the first restricted name, a tooltip is shown at that cell and the method
                    // returns before the confirm button is disabled or IsBusy is set, so the user
                    // can edit the name and confirm again.
                    if (PreviewFilterUtil.HasRestrictedValues(nsi.NewSheetName))
                    {
                        var restrictedCell = Form.GetRestrictedCell(nsi.NewSheetName);
                        Form.ShowErrorTooltip(restrictedCell.X, restrictedCell.Y);

                        Logic.ExcelApp.RestoreCursor();
                        Form.DisableFormEvents(true);
                        return;
                    }
                }

                // These steps come before the await so that a cancel arriving during the copy
                // finds IsBusy true and a live token, and only requests cancellation.
                Form.EnableConfirmButton(false);
                IsBusy = true;
                CurrentCancel = new CancellationTokenSource();
                await Logic.ReplaceInputInNewSheet(sourceSheet, replacements, CurrentCancel.Token);
                ClipBoard.Clear();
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
                // IsBusy is cleared here as well as in Logic_OnFinish.
                IsBusy = false;
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error on cancel Multi piece report sheets form", ex);
            }
        }

        /// <summary>
        /// While busy it only requests cancellation, and Logic_OnFinish closes the form later;
        /// when idle it closes the form at once.
        /// </summary>
        private void Cancel()
        {
            // A second cancel while one is already pending does nothing.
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

        [ExcludeFromCodeCoverage]
        private void Form_FormClosed(object sender, EventArgs e)
        {
            OnClosed?.Invoke(this, e);
        }

        private void Logic_OnFinish(object sender, EventArgs e)
        {
            try
            {
                // Restores the wait cursor that Confirm set.
                Logic.ExcelApp.RestoreCursor();

                // After a run, only the Close button stays visible.
                Form.ShowCancelButton(false);
                Form.ShowCloseButton(true);
                Form.ShowConfirmButton(false);
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error OnFinish Multipiece Sheets form. ", ex);
            }
            finally
            {
                // This runs in finally, so the busy flag is reset and the pending close happens
                // even if the button updates throw.
                IsBusy = false;

                // The form closes only when the run was cancelled; a completed run leaves it open
                // with Close.
                if (CurrentCancel != null && CurrentCancel.IsCancellationRequested)
                {
                    Form.CloseForm();
                }

                // Cleared so that the next Confirm gets a new token and Cancel's pending check
                // starts clear.
                CurrentCancel = null;
            }
        }

        /// <summary>
        /// Returns "0%" when either value is zero; 1 of 4 gives "25%".
        /// </summary>
        public string GetProcessPercentage(int progress, int total)
        {
            // Returns before dividing, so a zero total never reaches the division.
            if (progress == 0 || total == 0) return "0%";

            // "###.##" keeps at most two decimals and drops trailing zeros: 1 of 3 gives "33.33%",
            // and 4 of 4 gives "100%".
            return ((1.0 * progress / total) * 100.0).ToString("###.##") + "%";
        }

        /// <summary>
        /// args(pieceId, status, IsInProcess, progress, TotalTasks) as MultiPieceReportLogic sends
        /// them.
        /// </summary>
        private void Logic_OnUpdate(object sender, string[] args)
        {
            try
            {
                var pieceId = args[0];
                // Only the exact text "Done" counts as done; any other status shows as not done.
                var isDone = args[1] == "Done";
                var isInProcess = Convert.ToBoolean(args[2]);
                // The status row is found through the destination row whose PieceId matches the id
                // sent.
                var pieceName = Form.Model.DestinationData.Pieces.FirstOrDefault(x => x.PieceId == pieceId).AvailablePiece;

                if (isInProcess)
                {
                    // While in process, args[3] of args[4] is shown as a percentage; otherwise the
                    // row gets its final done or not-done status.
                    Form.SetReportStatus(pieceName, GetProcessPercentage(int.Parse(args[3]), int.Parse(args[4])));
                }
                else
                {
                    Form.SetReportStatus_ReportName(pieceName, isDone);
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error OnUpdate Multipiece Sheets form. ", ex);
            }
        }
    }
}
