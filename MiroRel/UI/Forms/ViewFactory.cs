/*
 * Gives controller code the concrete windows, dialogs and helpers it asks for through the
 * controller-layer view factory interface. Each creation method builds one new object and returns
 * it typed as an interface, so callers never name a UI type. Models and flags a form needs arrive
 * as arguments and go unchanged into that form's constructor. The factory keeps no state and
 * requires no particular call order.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Update;
using MiroRel.Controller.Forms.Migration;
using MiroRel.Controller.Util;
using MiroRel.UI.Forms.AddPieces;
using MiroRel.UI.Forms.Premigration;
using MiroRel.UI.Forms.Update;
using MiroRel.UI.Util;
using MiroRel.Controller.TaskPane;
using MiroRel.UI.TaskPane;
using MiroRel.UI.UI.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// No instance is cached, so each call yields a separate object and two calls never share one.
    /// </summary>
    public class ViewFactory : Controller.Factory.IViewFactory
    {
        public IConfirmDialog CreateConfirmDialogManager()
        {
            return new ConfirmDialogManager();
        }

        public IDisconnectDialog CreateDisconnectDialog()
        {
            return new TaskPane.DisconnectDialog();
        }

        public ILaunchInstancesDialog CreateLaunchInstancesDialog()
        {
            return new LaunchInstancesDialog();
        }

        public IMigrationForm CreateMigrationLegacyForm()
        {
            return new MigrationLegacyForm();
        }

        public IMigrationDialog CreateMigrationDialog()
        {
            return new MigrationDialog();
        }

        /// <summary>
        /// The model passes straight into the form's constructor without a null check, so whatever
        /// the caller supplies, null included, reaches the form as is.
        /// </summary>
        public IMultiPieceReportSheetsForm CreateMultiPieceReportSheetsForm(ReportMultiPiecesSheetsData model)
        {
            return new AddPieces.MultiPieceReportSheetsForm(model);
        }

        public IPolyMessageBox CreatePolyMessageBox()
        {
            return new PolyMessageBox();
        }

        public IMultiPieceReportCellsForm CreateMultiPieceReportCellsForm(ReportMultiPiecesData model)
        {
            // The cells interface is met by MultiPieceReportForm, so a change to that class's
            // constructor or contract affects this method.
            return new AddPieces.MultiPieceReportForm(model);
        }

        public IMultiPieceReportWorkbooksForm CreateMultiPieceReportWorkbookForm(ReportMultiPiecesWorkbookData model)
        {
            return new AddPieces.MultiPieceReportWorkbookForm(model);
        }

        /// <summary>
        /// Takes the same ReportMultiPiecesWorkbookData type as the workbook form above, so both
        /// forms are built from one model type.
        /// </summary>
        public IMultiPieceReportWorkbookSourceForm CreateMultiPieceReportWorkbookSourceForm(
            ReportMultiPiecesWorkbookData model)
        {
            return new AddPieces.MultiPieceReportWorkbookSourceForm(model);
        }

        public IMultiPieceReportAcrossSheetsForm CreateMultiPieceReportAcrossSheetsForm(
            ReportMultiPiecesAcrossSheetsData model)
        {
            return new AddPieces.MultiPieceReportAcrossSheetsForm(model);
        }

        /// <summary>
        /// Both arguments are forwarded in order with no checks, so the form alone interprets the
        /// flag and the piece text.
        /// </summary>
        public ISelectCellsForm CreateSelectCellsForm(bool multipleCells, string pieceToReport)
        {
            return new SelectCellsForm(multipleCells, pieceToReport);
        }

        public IUpdatedPiecesForm CreateUpdatedPiecesForm(UpdatedProjectModel model)
        {
            return new UpdatedPiecesForm(model);
        }

        public ILoadingForm CreateLoadingForm()
        {
            return new LoadingForm();
        }

        /// <summary>
        /// Non-form helpers such as the native window and clipboard wrapper also come from here,
        /// each as a new object per call.
        /// </summary>
        public IExcelNativeWindow CreateNativeWindow()
        {
            return new ExcelNativeWindow();
        }

        public IClipboard CreateClipBoard()
        {
            return new ClipboardUtil();
        }

        public IUpdateOnConnectForm CreateUpdateOnConnectForm()
        {
            return new UpdateOnConnectForm();
        }

        public IConnectForm CreateConnectForm()
        {
            return new ConnectForm();
        }

        public ICustomDialog CreateCustomDialog()
        {
            return new CustomDialog();
        }

        public IMigrationIdsForm CreateMigrationIdsForm()
        {
            return new MigrationIdsForm();
        }

        /// <summary>
        /// Pairs with the migration IDs form above, but returns a separate dialog type behind its
        /// own interface.
        /// </summary>
        public IMigrationIdsDialog CreateMigrationidsDialog()
        {
            return new MigrationIdsDialog();
        }
    }
}
