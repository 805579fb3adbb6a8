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

    /// <summary>
    /// Builds controllers with new views on each call; nothing is cached, so each caller gets its
    /// own instance.
    /// </summary>
    public class ControllersFactory : IControllersFactory
    {
        public UpdateProcessController CreateUpdateProcess()
        {
            ViewFactory viewFactory = new ViewFactory();
            // Unlike CreateLaunchInstances, this builds the dialog directly instead of through the
            // view factory.
            ILaunchInstancesController launchController = new LaunchInstancesController(App.ActiveWorkbook, new LaunchInstancesDialog());
            IUpdateProcessLogic updateProcessLogic = new UpdateProcessLogic(App.ActiveWorkbook);
            IVerifyProjectController verifyProjectController = new VerifyProjectController(App.ActiveWorkbook, launchController, viewFactory);
            IPolyMessageBox messageBox = new PolyMessageBox();
            IPolyDialog pDialog = new PolyDialogManager();
            IUpdateSaveController saveController = new UpdateSaveController(updateProcessLogic, viewFactory);

            // The factory passes itself in so the update process can create further controllers,
            // such as update forms, on demand.
            UpdateProcessController updateProcessController = new UpdateProcessController(updateProcessLogic, this, verifyProjectController, messageBox, pDialog, saveController);

            return updateProcessController;
        }

        public IUpdateFormController CreateUpdateFormController(IReportWorkbook w, UpdateType p)
        {
            IUpdateForm updateForm = new UpdateForm();

            IUpdateFormController updateFormController = new UpdateFormController(updateForm, w, p);

            return updateFormController;
        }

        public MultiPieceReportSheetsController CreateMultiPieceReportSheet()
        {
            ViewFactory viewFactory = new ViewFactory();

            MultiPieceReportSheetsController controller = new MultiPieceReportSheetsController(viewFactory);
            return controller;
        }

        public MultiPieceReportController CreateMultiPieceReport()
        {
            ViewFactory viewFactory = new ViewFactory();

            MultiPieceReportController controller = new MultiPieceReportController(viewFactory);
            return controller;
        }

        public MultiPieceReportWorkbookController CreateMultiPieceReportWorkbook()
        {
            ViewFactory viewFactory = new ViewFactory();

            MultiPieceReportWorkbookController controller = new MultiPieceReportWorkbookController(viewFactory);
            return controller;
        }

        public MultiPieceReportAcrossSheetsController CreateMultiPieceReportAcrossSheets()
        {
            ViewFactory viewFactory = new ViewFactory();

            MultiPieceReportAcrossSheetsController controller = new MultiPieceReportAcrossSheetsController(viewFactory);
            return controller;
        }

        /// <summary>
        /// Returns the migration legacy controller
        /// </summary>
        /// <returns></returns>
        public IMigrationLegacyController CreateMigrationLegacyController()
        {
            // Uses the active workbook at the time of the call, through the parameterless
            // overload.
            ILaunchInstancesController launchController = this.CreateLaunchInstances();

            IMigrationForm form = new MigrationLegacyForm();
            IMigrationDialog dialog = new MigrationDialog();

            IMigrationLegacyController migrationController = new MigrationLegacyController(form, dialog, launchController);

            return migrationController;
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
            // The error handler gets its own MigrationDialog, separate from the ids dialog passed
            // to the controller.
            IMigrationErrorHandler migrationErrorHandler = new MigrationErrorHandler(new MigrationDialog());

            IMigrationController migrationController = new MigrationController(
                App.ActiveWorkbook,
                form,
                dialog,
                migrationErrorHandler,
                launchController,
                new SnapPreviewForm(),
                viewFactory.CreateClipBoard());

            return migrationController;
        }

        /// <summary>
        /// Returns the migration manager controller
        /// </summary>
        /// <returns></returns>
        public IMigrationManagerController CreateMigrationManagerController()
        {
            // The manager receives this factory and builds the legacy or ids migration controllers
            // through it when needed.
            IMigrationManagerController migrationManagerController = new MigrationManagerController(this);

            return migrationManagerController;
        }

        /// <summary>
        /// Returns the controller to open multiple instances of PolyWorks and the form to select instance and off-line or on-line
        /// </summary>
        /// <returns></returns>
        public ILaunchInstancesController CreateLaunchInstances(IReportWorkbook wb)
        {
            ViewFactory viewFactory = new ViewFactory();

            ILaunchInstancesController controller = new LaunchInstancesController(wb, viewFactory.CreateLaunchInstancesDialog());

            return controller;
        }

        /// <summary>
        /// Returns the controller to open multiple instances of PolyWorks and the form to select instance and off-line or on-line
        /// </summary>
        /// <returns></returns>
        public ILaunchInstancesController CreateLaunchInstances()
        {
            // Binds to whichever workbook is active now; use the other overload to target a
            // specific workbook.
            return this.CreateLaunchInstances(App.ActiveWorkbook);
        }

        public IConfirmController CreateConfirmController()
        {
            ViewFactory viewFactory = new ViewFactory();

            IConfirmController controller = new ConfirmController(viewFactory.CreateConfirmDialogManager());

            return controller;
        }
    }
}
