/*
 * Declares one creation method for each dialog, form or helper window, so controllers get their
 * views through this interface and do not build concrete UI classes. Some methods take the data
 * model the new form will show; the others take no input.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Update;
using MiroRel.Controller.TaskPane;
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;

namespace MiroRel.Controller.Factory
{
    public interface IViewFactory
    {
        IConfirmDialog CreateConfirmDialogManager();
        IDisconnectDialog CreateDisconnectDialog();
        ILaunchInstancesDialog CreateLaunchInstancesDialog();
        IMigrationForm CreateMigrationLegacyForm();
        IMigrationDialog CreateMigrationDialog();
        /// <summary>
        /// Each multi-piece report form receives its data object here. The sheets, cells, workbooks
        /// and across-sheets form interfaces expose that object again through their Model property.
        /// </summary>
        IMultiPieceReportSheetsForm CreateMultiPieceReportSheetsForm(ReportMultiPiecesSheetsData data);
        IPolyMessageBox CreatePolyMessageBox();
        IConnectForm CreateConnectForm();
        IMultiPieceReportCellsForm CreateMultiPieceReportCellsForm(ReportMultiPiecesData model);
        IMultiPieceReportWorkbooksForm CreateMultiPieceReportWorkbookForm(ReportMultiPiecesWorkbookData model);
        IMultiPieceReportWorkbookSourceForm CreateMultiPieceReportWorkbookSourceForm(ReportMultiPiecesWorkbookData model);
        IMultiPieceReportAcrossSheetsForm CreateMultiPieceReportAcrossSheetsForm(ReportMultiPiecesAcrossSheetsData model);

        ISelectCellsForm CreateSelectCellsForm(bool multipleCells, string pieceToReport);
        IUpdatedPiecesForm CreateUpdatedPiecesForm(UpdatedProjectModel model);
        ILoadingForm CreateLoadingForm();
        /// <summary>
        /// The NativeWindow of the returned object is what the select-cells and workbook-source
        /// forms take as their parent in Show.
        /// </summary>
        IExcelNativeWindow CreateNativeWindow();
        IClipboard CreateClipBoard();
        IUpdateOnConnectForm CreateUpdateOnConnectForm();
        ICustomDialog CreateCustomDialog();
    }
}
