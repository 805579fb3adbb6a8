/*
 * Creates the controllers for reports, updates, migration and confirmation. The five report and
 * update-process creators return concrete classes, and the update-form, migration and confirm
 * controllers come back as interfaces. Only the update-form controller needs input: the workbook
 * and the update type.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Update;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;

namespace MiroRel.Controller
{
    public interface IControllersFactory
    {
        MultiPieceReportSheetsController CreateMultiPieceReportSheet();
        UpdateProcessController CreateUpdateProcess();
        MultiPieceReportController CreateMultiPieceReport();
        MultiPieceReportWorkbookController CreateMultiPieceReportWorkbook();
        MultiPieceReportAcrossSheetsController CreateMultiPieceReportAcrossSheets();

        IUpdateFormController CreateUpdateFormController(IReportWorkbook w, UpdateType p);
        IMigrationLegacyController CreateMigrationLegacyController();
        Forms.Migration.IMigrationController CreateMigrationController();
        IMigrationManagerController CreateMigrationManagerController();
        IConfirmController CreateConfirmController();
    }
}
