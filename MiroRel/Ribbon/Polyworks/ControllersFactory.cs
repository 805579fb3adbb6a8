/*
 * Builds the controllers behind the PolyWorks ribbon commands and wires each one to new forms,
 * dialogs and logic objects. Every method creates fresh instances on each call, including its own
 * ViewFactory, so no view or controller is shared between two created controllers. Controllers
 * bound to a workbook take App.ActiveWorkbook at the moment of the call, so they follow whichever
 * workbook is active then. Several methods pass this factory, or the result of its
 * CreateLaunchInstances, into the controllers they build.
 */
namespace MiroRel.Ribbon.Polyworks
{
    using MiroRel.Controller.Forms;
    using MiroRel.Controller.Forms.Migration;
    using MiroRel.Controller.Forms.Update;
    using MiroRel.UI.Forms;
    using MiroRel.UI.Forms.Migration;
    using MiroRel.UI.Forms.Premigration;
    using MiroRel.UI.Forms.Update;
    using MiroRel.Logic.Core;
    using static MiroRel.Logic.Core.ObmeVoApp;
    using MiroRel.Logic.UI.Forms.Update;
    using System.CodeDom;
    using System.Diagnostics.Eventing.Reader;
    using MiroRel.Controller;

    public class ControllersFactory : IControllersFactory
    {
        public UpdateProcessController CreateUpdateProcess()
        {
            ViewFactory viewFactory = new ViewFactory();
            // This launch controller is built directly with a new LaunchInstancesDialog instead of
            // through CreateLaunchInstances, and it is handed only to the verify-project
            // controller below.
            ILaunchInstancesController launchController = new LaunchInstancesController(App.ActiveWorkbook, new LaunchInstancesDialog());
            IUpdateProcessLogic updateProcessLogic = new UpdateProcessLogic(App.ActiveWorkbook);
            IVerifyProjectController verifyProjectController = new VerifyProjectController(App.ActiveWorkbook, launchController, viewFactory);
            IPolyMessageBox messageBox = new PolyMessageBox();
            IPolyDialog pDialog = new PolyDialogManager();
            // The save controller gets the same UpdateProcessLogic instance as the process
            // controller, so both work on one logic object.
            IUpdateSaveController saveController = new UpdateSaveController(updateProcessLogic, viewFactory);

            // Passing this gives the process controller the factory itself, through which it can
            // create further controllers.
            return new UpdateProcessController(updateProcessLogic, this, verifyProjectController, messageBox, pDialog, saveController);
        }

        public IUpdateFormController CreateUpdateFormController(IReportWorkbook w, UpdateType p)
        {
            IUpdateForm updateForm = new UpdateForm();

            return new UpdateFormController(updateForm, w, p);
        }

        public MultiPieceReportSheetsController CreateMultiPieceReportSheet()
        {
            ViewFactory viewFactory = new ViewFactory();

            return new MultiPieceReportSheetsController(viewFactory);
        }

        public MultiPieceReportController CreateMultiPieceReport()
        {
            ViewFactory viewFactory = new ViewFactory();

            return new MultiPieceReportController(viewFactory);
        }

        public MultiPieceReportWorkbookController CreateMultiPieceReportWorkbook()
        {
            ViewFactory viewFactory = new ViewFactory();

            return new MultiPieceReportWorkbookController(viewFactory);
        }

        public MultiPieceReportAcrossSheetsController CreateMultiPieceReportAcrossSheets()
        {
            ViewFactory viewFactory = new ViewFactory();

            return new MultiPieceReportAcrossSheetsController(viewFactory);
        }

        /// <summary>
        /// Returns the migration legacy controller
        /// </summary>
        /// <returns></returns>
        public IMigrationLegacyController CreateMigrationLegacyController()
        {
            // Uses the parameterless overload, so the launch controller is bound to the workbook
            // that is active at this call.
            ILaunchInstancesController launchController = this.CreateLaunchInstances();

            IMigrationForm form = new MigrationLegacyForm();
            IMigrationDialog dialog = new MigrationDialog();

            return new MigrationLegacyController(form, dialog, launchController);
        }

        /// <summary>
        /// Returns the migration controller
        /// </summary>
        /// <returns></returns>
        public IMigrationController CreateMigrationController()
        {
            ViewFactory viewFactory = new ViewFactory();
            ILaunchInstancesController launchController = this.CreateLaunchInstances();

            IMigrationIdsForm form = new MigrationIdsForm();
            IMigrationIdsDialog dialog = new MigrationIdsDialog();
            // The error handler gets its own MigrationDialog, separate from the MigrationIdsDialog
            // given to the controller.
            IMigrationErrorHandler migrationErrorHandler = new MigrationErrorHandler(new MigrationDialog());

            // Only this migration controller receives a snap preview form and a clipboard, and the
            // clipboard comes from the local ViewFactory.
            return new MigrationController(
                App.ActiveWorkbook,
                form,
                dialog,
                migrationErrorHandler,
                launchController,
                new SnapPreviewForm(),
                viewFactory.CreateClipBoard());
        }

        /// <summary>
        /// Returns the migration manager controller
        /// </summary>
        /// <returns></returns>
        public IMigrationManagerController CreateMigrationManagerController()
        {
            // The manager receives this factory rather than ready-made controllers.
            return new MigrationManagerController(this);
        }

        /// <summary>
        /// Returns the controller to open multiple instances of PolyWorks and the form to select instance and off-line or on-line
        /// </summary>
        /// <returns></returns>
        public ILaunchInstancesController CreateLaunchInstances(IReportWorkbook wb)
        {
            ViewFactory viewFactory = new ViewFactory();

            // The dialog comes from ViewFactory here, whereas CreateUpdateProcess constructs its
            // LaunchInstancesDialog itself.
            return new LaunchInstancesController(wb, viewFactory.CreateLaunchInstancesDialog());
        }

        /// <summary>
        /// Returns the controller to open multiple instances of PolyWorks and the form to select instance and off-line or on-line
        /// </summary>
        /// <returns></returns>
        public ILaunchInstancesController CreateLaunchInstances()
        {
            return this.CreateLaunchInstances(App.ActiveWorkbook);
        }

        public IConfirmController CreateConfirmController()
        {
            ViewFactory viewFactory = new ViewFactory();

            // The confirm dialog manager comes from a fresh ViewFactory, so each ConfirmController
            // has its own.
            return new ConfirmController(viewFactory.CreateConfirmDialogManager());
        }
    }
}
