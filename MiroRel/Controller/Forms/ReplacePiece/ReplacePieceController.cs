/*
 * Runs a dialog that swaps one piece used by the workbook's report items for another piece of the
 * active project. LaunchForm shows a loading form while the workbook's pieces and the project's
 * pieces are fetched, matched, filtered and sorted. It then opens the main form with two name
 * lists; a failure during preparation shows a message and raises OnCloseReplacePiece instead. The
 * form's selection events map list indexes back onto the controller's piece lists, which must keep
 * the same order as the names handed to the form. A replacement runs asynchronously, with progress
 * events and a cancellation source that exist only for that run.
 */
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms.ReplacePiece;
using MiroRel.Util;
using PWInspector.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms.ReplacePiece
{
    public class ReplacePieceController
    {
        /// <summary>
        /// Raised when the owner should tear the dialog down: on the form's close button, after
        /// error messages shown through HandlePopUpMessage, and after a failed project retrieval.
        /// </summary>
        public EventHandler OnCloseReplacePiece;

        private IReplacePieceForm Form { get; set; }
        private IReplacePieceLoadingForm LoadingForm { get; set; }
        private IPolyMessageBox PolyMessageBox { get; set; }

        private IReplacePieceLogic Logic { get; set; }
        private IReportWorkbook Workbook { get; set; }


        /// <summary>
        /// The current selections from the two lists; null when nothing valid is selected, and
        /// Form_OnReplace does nothing unless both are set.
        /// </summary>
        private ReplacePiecePiece PieceToReplace { get; set; }
        private ReplacePiecePiece PieceToReport { get; set; }
        /// <summary>
        /// PiecesToReport is the list the form currently shows, rebuilt from AllPiecesToReport each
        /// time the piece to replace changes; AllPiecesToReport keeps the full filtered and sorted
        /// project list.
        /// </summary>
        private List<ReplacePiecePiece > PiecesToReplace { get; set; }
        private List<ReplacePiecePiece > PiecesToReport { get; set; }
        private List<ReplacePiecePiece> AllPiecesToReport { get; set; }
        /// <summary>
        /// Non-null only while a replacement is running, so Form_OnCancel has something to cancel
        /// only during that window.
        /// </summary>
        private CancellationTokenSource Cancel { get; set; }
        /// <summary>
        /// Set when the user cancels the loading form; it is read only in the retrieval catch, to
        /// skip the error message.
        /// </summary>
        private bool IsRetrievingCanceled;

        public ReplacePieceController(IReplacePieceForm form, IReplacePieceLoadingForm loadingForm, IPolyMessageBox polyMessageBox, IReplacePieceLogic logic, IReportWorkbook workbook)
        {
            Form = form;
            LoadingForm = loadingForm;
            PolyMessageBox = polyMessageBox;
            Logic = logic;
            Workbook = workbook;

            LoadingForm.OnCancel += LoadingForm_OnCancel;

            Form.OnPieceToReplaceChanged += Form_OnPieceToReplaceChanged;
            Form.OnPieceToReportChanged += Form_OnPieceToReportChanged;
            Form.OnReplace += Form_OnReplace;
            Form.OnClose += Form_OnClose;
            Form.OnCancel += Form_OnCancel;
            
            PieceToReplace = null;
            PieceToReport = null;
            Cancel = null;
            IsRetrievingCanceled = false;
        }

        private void Form_OnClose(object sender, EventArgs e)
        {
            OnCloseReplacePiece?.Invoke(this, new EventArgs());
        }

        public async Task LaunchForm()
        {
            // The loading form's texts must be set before PrepareAndLaunchForm shows it.
            LoadingForm.SetLangModel(PrepareLoadingLangModel());
            await PrepareAndLaunchForm();
        }

        private async Task PrepareAndLaunchForm()
        {
            LoadingForm.ShowForm();

            // The workbook-only checks come first, so the active project is queried only when the
            // workbook passes both of them.
            if (Logic.AreTherePiecesFromOtherProject(Workbook))
            {
                HandlePreparationError(Resources.Language.language.RL0153, Resources.Language.language.RL0205);
                return;
            }

            PiecesToReplace = Logic.GetPiecesFromReportItemsInWorkbook(Workbook);

            if (PiecesToReplace.Count == 0)
            {
                HandlePreparationError(Resources.Language.language.RL0153, Resources.Language.language.RL0202);
                return;
            }

            try
            {
                // If the user cancelled the loading form, a failure here is logged but no message
                // is shown, because IsRetrievingCanceled is then set.
                PiecesToReport = await Logic.GetPiecesFromActiveProject(Workbook);
            }
            catch (Exception e)
            {
                Log.LogEntry(e);
                LoadingForm.CloseForm();

                if (!IsRetrievingCanceled)
                {
                    HandlePopUpMessage(Resources.Language.language.RL0153, Resources.Language.language.RL0206);
                }

                OnCloseReplacePiece?.Invoke(this, new EventArgs());
                return;
            }

            // Normalizing swaps each workbook entry for the matching project piece, so from here
            // PiecesToReplace holds the same objects as PiecesToReport; entries with no match
            // become null and are dropped later by SortPieces.
            PiecesToReplace = NormalizeDataIntoPiecesToReplace(PiecesToReplace, PiecesToReport);
            // Folders and templates are removed from both lists, so neither can be offered in the
            // form.
            PiecesToReplace = Logic.RemovePiecesByType(PiecesToReplace, ReplacePiecePiece.EType.FOLDER);
            PiecesToReplace = Logic.RemovePiecesByType(PiecesToReplace, ReplacePiecePiece.EType.PieceTemplate);
            PiecesToReport = Logic.RemovePiecesByType(PiecesToReport, ReplacePiecePiece.EType.FOLDER);
            PiecesToReport = Logic.RemovePiecesByType(PiecesToReport, ReplacePiecePiece.EType.PieceTemplate);

            // Checked again because unmatched entries and the removed types can leave nothing to
            // replace.
            if (PiecesToReplace.Count == 0)
            {
                HandlePreparationError(Resources.Language.language.RL0153, Resources.Language.language.RL0202);
                return;
            }
            // At least two candidates are needed: choosing the piece to replace removes same-named
            // entries from the shown list, so a single candidate could leave nothing to pick.
            if (PiecesToReport.Count == 0 || PiecesToReport.Count == 1)
            {
                HandlePreparationError(Resources.Language.language.RL0153, Resources.Language.language.RL0202 + " " + Resources.Language.language.RL0204);
                return;
            }
            
            // Sorting also strips the nulls left by normalization. The name lists below are built
            // in this order, which is what lets a selected index in the form map straight back to
            // these lists.
            PiecesToReplace = SortPieces(PiecesToReplace);
            PiecesToReport = SortPieces(PiecesToReport);
            // A cloned master copy; each change of the piece to replace rebuilds the shown list
            // from it.
            AllPiecesToReport = CloneList(PiecesToReport);

            List<string> piecesToReport = Logic.GetPieceNames(PiecesToReport);
            List<string> piecesToReplace = Logic.GetPieceNames(PiecesToReplace);

            LoadingForm.CloseForm();

            Form.SetLangModel(PrepareLangModel());

            if (Workbook.PiecesOutOfRange) 
            {
                Form.DrawWarning();
            }

            Form.ShowForm(piecesToReplace, piecesToReport);
        }

        /// <summary>
        /// Closes the loading form before the message, since these errors happen while it is shown.
        /// </summary>
        private void HandlePreparationError(string title, string message)
        {
            LoadingForm.CloseForm();
            HandlePopUpMessage(title, message);            
        }

        private void Form_OnCancel(object sender, EventArgs e)
        {
            // Ignored when no replacement is running or a cancel is already pending.
            if (Cancel == null || Cancel.IsCancellationRequested) { return; }

            Cancel.Cancel();
        }

        private void Form_OnPieceToReplaceChanged(object sender, int indexPiece)
        {
            // indexPiece is a position in the names last passed to the form; an out-of-range
            // value, such as a negative one, clears the choice.
            if (indexPiece >= 0 && indexPiece < PiecesToReplace.Count)
            {
                PieceToReplace = PiecesToReplace[indexPiece];

                // Rebuilt from the master so a piece excluded by the previous choice reappears;
                // e.g. with master A, B, C and A chosen the form gets B, C, and then choosing B
                // gives A, C.
                PiecesToReport = null;
                PiecesToReport = CloneList(AllPiecesToReport);
                PiecesToReport.RemoveAll(piece => piece.PieceName == PieceToReplace.PieceName);
                PiecesToReport = SortPieces(PiecesToReport);

                Form.RefreshPiecesToReport(Logic.GetPieceNames(PiecesToReport));
            }
            else
            {
                PieceToReplace = null;
            }
        }

        private void Form_OnPieceToReportChanged(object sender, int indexPiece)
        {
            // The index refers to the current filtered PiecesToReport, which
            // Form_OnPieceToReplaceChanged may have just rebuilt.
            if (indexPiece >= 0 && indexPiece < PiecesToReport.Count)
            {
                PieceToReport = PiecesToReport[indexPiece];
            }
            else
            {
                PieceToReport = null;
            }
        }

        /// <summary>
        /// An async void event handler; exceptions from building and running the replacement are
        /// caught below and turned into a message that closes the dialog.
        /// </summary>
        private async void Form_OnReplace(object sender, EventArgs e)
        {
            if (PieceToReplace == null) { return; }
            if (PieceToReport == null) { return; }

            bool isProcessFinishedWithError = false;
            ReplacePieceResult replacementResult = new ReplacePieceResult();

            try
            {
                // Handlers are attached only for this run and detached in finally, so repeated
                // replacements don't stack subscriptions.
                Logic.OnReplaceStart += Logic_OnReplaceStart;
                Logic.OnProgress += Logic_OnProgress;

                // The context identifies the piece the workbook currently uses; the piece built
                // below is the one that takes its place.
                Context context = new Context
                {
                    Workspace = PieceToReplace.WorkspaceId,
                    WorkspaceName = PieceToReplace.WorkspaceName,
                    Project = PieceToReplace.ProjectId,
                    ProjectName = PieceToReplace.ProjectName,
                    Piece = PieceToReplace.Id,
                    PieceName = PieceToReplace.PieceName
                };

                PieceBase piece = null;

                if (PieceToReport.Type == ReplacePiecePiece.EType.PieceTemplate)
                {
                    piece = new PieceTemplate()
                    {
                        Id = PieceToReport.Id,
                        Name = PieceToReport.PieceName
                    };
                }
                else
                {
                    piece = new Piece()
                    {
                        Id = PieceToReport.Id,
                        PieceName = PieceToReport.PieceName
                    };
                }

                // A new source for each run; Form_OnCancel signals it through this token.
                Cancel = new CancellationTokenSource();
                replacementResult = await Logic.ReplaceWorkbook(context, piece, Cancel.Token);
            }
            catch (Exception err)
            {
                Log.LogEntry(err);
                isProcessFinishedWithError = true;
            }
            finally
            {
                // Clearing Cancel turns a later cancel click into a no-op.
                Cancel = null;
                Logic.OnProgress -= Logic_OnProgress;
                Logic.OnReplaceStart -= Logic_OnReplaceStart;
            }

            // An error ends the whole dialog through HandlePopUpMessage; success keeps it open for
            // another replacement.
            if (isProcessFinishedWithError)
            {
                HandlePopUpMessage(Resources.Language.language.RL0153, Resources.Language.language.RL0206);
                return;
            }
            else
            {
                Form.RenderControlsInDoneMode();

                // When items changed, the workbook now uses the target instead of the old piece,
                // so the replace list is updated to match.
                if (replacementResult.ItemsModifiedCount > 0)
                {
                    UpdatePiecesToReplace();
                }

                PrepareNShowReplacementsMade(replacementResult.ItemsModifiedCount, replacementResult.MissingSnapsCount);
                Form.RenderControlsInProcessingMode(false);
            }
        }

        private void LoadingForm_OnCancel(object sender, EventArgs e)
        {
            Form.CloseForm();
            IsRetrievingCanceled = true;
        }

        private void Logic_OnReplaceStart(object sender, EventArgs e)
        {
            Form.RenderControlsInProcessingMode(true);
        }

        private void Logic_OnProgress(object sender, ReplaceProgress e)
        {
            // Rendering failures are logged and end the dialog with the generic error message.
            try
            {
                int progress = e.CalcProgressPercent();
                Form.RenderProgress(progress);
            }
            catch (Exception er)
            {
                Log.LogEntry(er);
                HandlePopUpMessage(Resources.Language.language.RL0153, Resources.Language.language.RL0206);
                return;
            }
        }

        /// <summary>
        /// Removes the old piece and any existing entry for the target by name before adding the
        /// target, so the target appears once; the list is then re-sorted newest first and sent
        /// back to the form.
        /// </summary>
        private void UpdatePiecesToReplace()
        {
            PiecesToReplace.RemoveAll(piece => piece.PieceName == PieceToReplace.PieceName);
            PiecesToReplace.RemoveAll(piece => piece.PieceName == PieceToReport.PieceName);
            PiecesToReplace.Add(PieceToReport);
            PiecesToReplace = SortPieces(PiecesToReplace);
            Form.RefreshPiecesToReplace(Logic.GetPieceNames(PiecesToReplace));
        }

        /// <summary>
        /// Exactly one replacement uses the singular text; any other count, including zero, fills
        /// {0} in the plural text, e.g. 3 gives that text with "3". A non-zero missingSnaps
        /// switches to the other pair of texts.
        /// </summary>
        private void PrepareNShowReplacementsMade(int replacementsNumber, int missingSnaps)
        {
            string replacedItems = replacementsNumber.ToString();
            string msg = string.Empty;
            if (missingSnaps == 0)
            {
                msg = replacementsNumber == 1 ? Resources.Language.language.RL0199 : Resources.Language.language.RL0200.Replace("{0}", replacedItems);
            }
            else
            {
                msg = replacementsNumber == 1 ? Resources.Language.language.RL0241 : Resources.Language.language.RL0242.Replace("{0}", replacedItems);
            }
            PolyMessageBox.Show(msg, Resources.Language.language.RL0153);
        }

        /// <summary>
        /// Each workbook entry is matched against project pieces by Id or by name through
        /// PieceIdOrName; Find returns the first match or null. Distinct then drops repeats when
        /// several workbook entries resolve to the same project piece.
        /// </summary>
        private List<ReplacePiecePiece> NormalizeDataIntoPiecesToReplace(List<ReplacePiecePiece> piecesToReplace, List<ReplacePiecePiece> piecesToReport)
        {
            List<ReplacePiecePiece> normalizedPiecesToReplace = new List<ReplacePiecePiece>();

            piecesToReplace.ForEach(piece =>
            {
                ReplacePiecePiece pieceInReport = piecesToReport.Find(tmp => tmp.Id == piece.PieceIdOrName || tmp.PieceName == piece.PieceIdOrName);

                normalizedPiecesToReplace.Add(pieceInReport);
            });

          return normalizedPiecesToReplace.Distinct().ToList();
        }

        /// <summary>
        /// Sorts in place and returns the same list: nulls are removed, then pieces are ordered by
        /// DateTime ascending and reversed, giving newest first; e.g. times 10, 30, 20 become 30,
        /// 20, 10.
        /// </summary>
        private List<ReplacePiecePiece> SortPieces(List<ReplacePiecePiece> pieces)
        {
            pieces.RemoveAll(piece => piece == null);

            if (pieces.Count == 0) { return pieces; }

            pieces.Sort(delegate(ReplacePiecePiece piece1, ReplacePiecePiece piece2)
            {
                return piece1.DateTime.CompareTo(piece2.DateTime);
            });

            pieces.Reverse();

            return pieces;
        }

        /// <summary>
        /// Copies each element through Clone, so the working list and the master don't share
        /// objects.
        /// </summary>
        private List<ReplacePiecePiece> CloneList(List<ReplacePiecePiece> list)
        {
            List<ReplacePiecePiece> clone = new List<ReplacePiecePiece> ();

            foreach(var piece in list) 
            {
                clone.Add(piece.Clone());
            }

            return clone;
        }

        private ReplacePieceLoadingFormLangModel PrepareLoadingLangModel()
        {
            ReplacePieceLoadingFormLangModel langModel = new ReplacePieceLoadingFormLangModel();
            langModel.LblRetrievingInfo = Resources.Language.language.RL0194;
            langModel.BtnCancel = Resources.Language.language.RL0011;
            return langModel;
        }

        private ReplacePieceFormLangModel PrepareLangModel()
        {
            ReplacePieceFormLangModel langModel = new ReplacePieceFormLangModel();
            langModel.FormTitle = Resources.Language.language.RL0266;
            langModel.LblPieceToReplace = Resources.Language.language.RL0195;
            langModel.LblPieceToReport = Resources.Language.language.RL0196;
            langModel.LblReplacing = Resources.Language.language.RL0198;
            langModel.BtnReplace = Resources.Language.language.RL0197;
            langModel.BtnClose = Resources.Language.language.RL0012;
            langModel.BtnCancel = Resources.Language.language.RL0011;
            langModel.WarningOutOfRange = Resources.Language.language.RL0228;
            return langModel;
        }

        /// <summary>
        /// Shows the message, then closes the main form and signals the owner to tear down; every
        /// error path in the controller ends here.
        /// </summary>
        private void HandlePopUpMessage(string title, string message) {
            PolyMessageBox.Show(message, title);
            Form.CloseForm();
            OnCloseReplacePiece?.Invoke(this, new EventArgs());
        }
    }
}
