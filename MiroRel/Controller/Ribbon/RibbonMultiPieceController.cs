/*
 * Drives the multi-piece report commands on the ribbon. It opens four kinds of report form through
 * the controllers factory, keeps at most one of each, and passes each form's close on as its own
 * public event. ShouldSaveInspector and SaveAsFirst report whether the inspector data and the
 * Excel workbook are saved, and prompt the user where needed. Commands go through
 * HandleMultipiecesError, which refuses to run while Excel is in edit mode and probes the data
 * source first. It then runs the command through IExcelTask, refreshes the ribbon button, and
 * turns failures into messages or log entries.
 */
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Forms;
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;
using MiroRel.Logic.Util;
using MiroRel.Polyworks;
using MiroRel.Resources.Language;
using MiroRel.Util;
using System;
using System.IO;
using System.Threading.Tasks;

namespace MiroRel.Controller.Ribbon
{
    public class RibbonMultiPieceController : LogicBase
    {
        /// <summary>
        /// Each event is raised from the matching form's close handler with that form's sender and
        /// args, just before the form reference is cleared.
        /// </summary>
        public event EventHandler OnClosedMultipiecesReport;
        public event EventHandler OnClosedMultipiecesSheetsReport;
        public event EventHandler OnClosedMultipiecesWorkbookReport;
        public event EventHandler OnClosedMultipiecesAcrossSheetsReport;

        /// <summary>
        /// A non-null form field means that form is open, so the matching open call does nothing
        /// until the close handler sets the field back to null. The across-sheets field is the
        /// exception: it may also hold a form kept from validation.
        /// </summary>
        private MultiPieceReportController MultiPiecesReportForm { get; set; }
        private MultiPieceReportSheetsController MultiPiecesReportSheetsForm { get; set; }
        private MultiPieceReportWorkbookController MultiPiecesReportWorkbookForm { get; set; }
        private MultiPieceReportAcrossSheetsController MultiPiecesReportAcrossSheetsForm { get; set; }
        private IExcelTask ExcelTask { get; set; }
        private IPolyMessageBox MessageBox { get; set; }
        private IControllersFactory ControllersFactory { get; set; }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public RibbonMultiPieceController(IControllersFactory controllersFactory, IPolyMessageBox msgbox)
        {
            ControllersFactory = controllersFactory;
            ExcelTask = new ExcelTask();
            MessageBox = msgbox;
        }

        public RibbonMultiPieceController(IReportWorkbook reportWorkbook, IExcelTask excelTask, IPolyMessageBox polyMessageBox)
            : base(reportWorkbook)
        {
            ExcelTask = excelTask;
            MessageBox = polyMessageBox;
        }

        public string GetLabelMultiPieceReport()
        {
            return language.RL0051;
        }

        public string GetSaveMessage()
        {
            return language.RL0076;
        }
        public string GetSaveCaption()
        {
            return language.RL0085;
        }

        public string GetMultiWorkbookLabel()
        {
            return language.RL0052;
        }
        public string GetMultiSheetLabel()
        {
            return language.RL0053;
        }
        public string GetMultiCustomLabel()
        {
            return language.RL0079;
        }

        public string GetMultiAcrossSheetsLabel()
        {
            return language.RL0265;
        }

        public string GetWarningCaption()
        {
            return language.RL0037;
        }

        public string GetExcelInEditModeMessage()
        {
            return language.RL0191;
        }

        /// <summary>
        /// Returns true when DataSource, inherited from LogicBase, reports Unsaved, and shows the
        /// save message first. Any other status returns false without a message.
        /// </summary>
        public bool ShouldSaveInspector()
        {
            if (DataSource.GetSaveStatus() == SaveStatus.Unsaved)
            {
                ShowUnsavedMessage();
                return true;
            }

            return false;
        }

        public async Task HandleMultipiecesError(Func<Task> multiPiecesFunc, Func<bool> excelInEditMode,
            Action refreshButton, string msgError)
        {
            await HandleMultipiecesError_(multiPiecesFunc, excelInEditMode, refreshButton, msgError);
        }

        public void OpenMultipiecesReport()
        {
            try
            {
                // Repeated calls while a form is tracked do nothing; this Open call is not
                // awaited, unlike the other forms.
                if (MultiPiecesReportForm == null)
                {
                    MultiPiecesReportForm = this.ControllersFactory.CreateMultiPieceReport();
                    MultiPiecesReportForm.OnClosed += MultiPiecesReportForm_OnClosed;
                    MultiPiecesReportForm.Open();
                }
            }
            catch (Exception)
            {
                // Clearing the field lets a later call create the form again instead of being
                // blocked by one that failed to open; the exception still propagates.
                MultiPiecesReportForm = null;
                throw;
            }
        }

        public async Task OpenMultipiecesSheetsReport()
        {
            if (this.MultiPiecesReportSheetsForm == null)
            {
                this.MultiPiecesReportSheetsForm = this.ControllersFactory.CreateMultiPieceReportSheet();
                MultiPiecesReportSheetsForm.OnClosed += MultiPiecesReportSheetsForm_OnClosed;
                await MultiPiecesReportSheetsForm.Open();
            }
        }

        public async Task OpenMultipiecesWorkbookReport()
        {
            if (MultiPiecesReportWorkbookForm == null)
            {
                MultiPiecesReportWorkbookForm = ControllersFactory.CreateMultiPieceReportWorkbook();
                MultiPiecesReportWorkbookForm.OnClosed += MultiPiecesReportWorkbookForm_OnClosed;
                await MultiPiecesReportWorkbookForm.Open();
            }
        }

        /// <summary>
        /// Creates the across-sheets form and keeps it only if ValidateData passes, so that
        /// OpenMultipiecesAcrossSheetsReport reuses it. Returns false, dropping the form, when
        /// validation fails, and also returns false when a form is already tracked.
        /// </summary>
        public bool ValidateMultipiecesAcrossSheetsReport()
        {
            if (MultiPiecesReportAcrossSheetsForm == null)
            {
                MultiPiecesReportAcrossSheetsForm = this.ControllersFactory.CreateMultiPieceReportAcrossSheets();
                var valid = MultiPiecesReportAcrossSheetsForm.ValidateData();
                if (!valid)
                    MultiPiecesReportAcrossSheetsForm = null;
                return valid;
            }
            return false;
        }

        public async Task OpenMultipiecesAcrossSheetsReport()
        {
            if (MultiPiecesReportAcrossSheetsForm == null)
            {
                MultiPiecesReportAcrossSheetsForm = this.ControllersFactory.CreateMultiPieceReportAcrossSheets();
            }
            // The close handler is attached here whether the form was just created or kept from
            // validation.
            MultiPiecesReportAcrossSheetsForm.OnClosed += MultiPiecesReportAcrossSheetsForm_OnClosed;
            await MultiPiecesReportAcrossSheetsForm.Open();
        }

        /// <summary>
        /// Returns true at once when the workbook is saved and its file exists. Otherwise FullName
        /// is parsed as a URI. A local path such as C:\data\a.xlsx, or a web address, parses and
        /// the method returns true. An unsaved name such as Book1 is not an absolute URI, so the
        /// constructor throws, isFile stays null and the user is asked to save. False comes only
        /// when that save does not happen.
        /// </summary>
        public bool SaveAsFirst(Microsoft.Office.Interop.Excel.Workbook book, IExcelSaveUtil util)
        {
            if (!book.Saved || !File.Exists(book.FullName))
            {
                bool? isFile = null;
                try
                {
                    var uri = new Uri(book.FullName);
                    isFile = uri.IsFile;
                }
                catch
                {
                }
                if (!isFile.HasValue)
                {
                    bool wasSaved = false;
                    util.ShowUnsavedExcel(book, ref wasSaved);
                    if (!wasSaved)
                        return false;
                }
            }

            return true;
        }

        private void ShowUnsavedMessage()
        {
            var msg = GetSaveMessage();
            var caption = GetSaveCaption();

            MessageBox.Show(msg, caption);
        }

        /// <summary>
        /// Raises the public event first, then unsubscribes and clears the field so the next open
        /// creates a fresh form. The other three close handlers keep the same order.
        /// </summary>
        private void MultiPiecesReportSheetsForm_OnClosed(object sender, EventArgs e)
        {
            OnClosedMultipiecesSheetsReport?.Invoke(sender, e);
            MultiPiecesReportSheetsForm.OnClosed -= MultiPiecesReportSheetsForm_OnClosed;
            this.MultiPiecesReportSheetsForm = null;
        }

        private void MultiPiecesReportForm_OnClosed(object sender, EventArgs e)
        {
            OnClosedMultipiecesReport?.Invoke(sender, e);
            MultiPiecesReportForm.OnClosed -= MultiPiecesReportForm_OnClosed;
            this.MultiPiecesReportForm = null;
        }

        private void MultiPiecesReportWorkbookForm_OnClosed(object sender, EventArgs e)
        {
            OnClosedMultipiecesWorkbookReport?.Invoke(sender, e);
            MultiPiecesReportWorkbookForm.OnClosed -= MultiPiecesReportWorkbookForm_OnClosed;
            MultiPiecesReportWorkbookForm = null;
        }

        private void MultiPiecesReportAcrossSheetsForm_OnClosed(object sender, EventArgs e)
        {
            OnClosedMultipiecesAcrossSheetsReport?.Invoke(sender, e);
            MultiPiecesReportAcrossSheetsForm.OnClosed -= MultiPiecesReportAcrossSheetsForm_OnClosed;
            MultiPiecesReportAcrossSheetsForm = null;
        }

        /// <summary>
        /// Shows a warning and skips the command while Excel is in edit mode. Otherwise it awaits
        /// IsInStableState, runs the command through ExcelTask, and calls refreshButton only after
        /// the command completes. A RestException that RestApiMessage resolves is shown to the
        /// user. Other REST errors and all other exceptions are logged under msgError, and nothing
        /// is rethrown.
        /// </summary>
        private async Task HandleMultipiecesError_(Func<Task> multiPiecesFunc, Func<bool> excelInEditMode, Action refreshButton,
            string msgError)
        {
            try
            {
                if (excelInEditMode.Invoke())
                {
                    MessageBox.Show(GetExcelInEditModeMessage(), GetWarningCaption());
                }
                else if (await IsInStableState())
                {
                    await ExcelTask.Run(multiPiecesFunc);
                    refreshButton.Invoke();
                }
            }
            catch (IMOpenAPI.RestException ex)
            {
                if (RestApiMessage.GetRestAPIMsg(ex, out var msg))
                {
                    MessageBox.Show(msg, GetWarningCaption());
                }
                else
                {
                    Log.LogEntry(msgError, ex);
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(msgError, ex);
            }
        }

        /// <summary>
        /// The workspace query is only a probe, and its result is discarded. A RestException is
        /// ignored unless its content contains the fixed identifier string, in which case it is
        /// rethrown to the caller's RestException handler. Other exceptions propagate unchanged, so
        /// when nothing is thrown the result is always true.
        /// </summary>
        private async Task<bool> IsInStableState()
        {
            try
            {
                //API call for checking if session expired
                await DataSource.GetWorkspaces(null, null);
            }
            catch (IMOpenAPI.RestException ex)
            {
                if (ex.Content.Contains("29e6bfdb-a317-4b07-93e4-d36877a88b56"))
                    throw;
            }

            return true;
        }
    }
}
