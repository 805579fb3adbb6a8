/*
 * Runs one update request from the first checks to the update window. The checks run in order:
 * reviewer launch, pending migration, project verification, empty or missing selections, and an
 * optional save of unsaved instances. Each of them can end the attempt, usually after a message,
 * and reset IsInProgress. Only when all pass is an update window controller created and started,
 * and IsInProgress then stays true until that window raises OnClosed. The Migration field is
 * shared with its close handler, so while a migration window is open each new Start stops at that
 * step.
 */
using MiroRel.Controller.Factory;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms.Update;
using MiroRel.Resources.Language;
using MiroRel.Util;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms.Update
{
    public class UpdateProcessController
    {
        private IUpdateProcessLogic Logic { get; set; }
        /// <summary>
        /// Public setter with a private getter; Start replaces it on each run and the close handler
        /// clears it.
        /// </summary>
        public IUpdateFormController CurrentUpdateForm { private get; set; }
        private IVerifyProjectController VerifyingController { get; set; }
        private IControllersFactory UpdateFormControllerFactory { get; set; }
        private IUpdateSaveController UpdateSaveController { get; set; }
        private IPolyMessageBox PolyMessageBox { get; set; }
        private IPolyDialog PolyDialog { get; set; }
        private IMigrationManagerController Migration { get; set; }
        public event EventHandler OnClosed;
        /// <summary>
        /// Blocks overlapping runs; every early return and both catch blocks set it back to false.
        /// </summary>
        public bool IsInProgress { get; set; }

        public UpdateProcessController(IUpdateProcessLogic logic, IControllersFactory controllerUpdateFactory, IVerifyProjectController controllerVerify, IPolyMessageBox messagebox, IPolyDialog dialog, IUpdateSaveController saveController)
        {
            Logic = logic;
            UpdateFormControllerFactory = controllerUpdateFactory;
            VerifyingController = controllerVerify;
            PolyMessageBox = messagebox;
            PolyDialog = dialog;
            UpdateSaveController = saveController;
            IsInProgress = false;
        }

        public async Task Start(UpdateType t)
        {
            if (IsInProgress)
            {
                // While the checks before the window are still running, CurrentUpdateForm is null
                // and the call just returns.
                if(CurrentUpdateForm != null) { CurrentUpdateForm.Activate(); }
                return;
            }

            try
            {
                IsInProgress = true;

                if (Logic.LaunchReviewerIsNeeded())
                {
                    Show(string.Format(language.RL0136, "2026"), language.RL0153);
                    IsInProgress = false;
                    return;
                }

                // True means a migration window was just opened or one opened earlier is still
                // open; either way the update stops.
                var needmigration = await LaunchMigration();

                if (needmigration)
                {
                    IsInProgress = false;
                    return;
                }

                var verifyresult = await VerifyingController.VerifyProjects(t);

                // A null WasCanceled counts as not cancelled.
                if (verifyresult.WasCanceled.HasValue) { if (verifyresult.WasCanceled.Value) { IsInProgress = false; return; } }

                if (!verifyresult.LaunchedInstances)
                {
                    Show(language.RL0115);
                    IsInProgress = false;
                    return;
                }

                // These three checks differ by how the selection failed: nothing selected gives a
                // message for the update type, while no project found, or some not found, gives
                // the same not-found message.
                if (verifyresult.DataToUpdate.Count() <= 0 && verifyresult.ProjectsToUpdate.EmptySelection)
                {
                    ShowMessage(t);
                    IsInProgress = false;
                    return;
                }

                if (verifyresult.DataToUpdate.Count() <= 0 && verifyresult.ProjectsToUpdate.NoProjectFound)
                {
                    Show(language.RL0123);
                    IsInProgress = false;
                    return;
                }
                if (verifyresult.DataToUpdate.Count() >= 1 && verifyresult.ProjectsToUpdate.AtLeastOneProjectNotFound)
                {
                    Show(language.RL0123);
                    IsInProgress = false;
                    return;
                }

                // When verification asks for it, the user must confirm the dialog; instances not
                // yet saved are then saved first, and a cancel during that save ends the attempt.
                if (verifyresult.ShouldWarnAutomaticSave.HasValue && verifyresult.ShouldWarnAutomaticSave.Value)
                {
                    var dialogresult = ShowSaveInstancesDialog();

                    if (!dialogresult) { IsInProgress = false; return; }

                    var savelist = verifyresult.SaveStatus.Where(e => !e.IsSaved).Select(e => e.UpdateData).ToList();

                    if (savelist.Count > 0)
                    {
                        var r = await UpdateSaveController.Start(savelist);
                        if (r.WasCanceled) { IsInProgress = false; return; }
                    }
                }

                CurrentUpdateForm = UpdateFormControllerFactory.CreateUpdateFormController(Logic.WorkBook, t);
                // Removing before adding leaves one subscription of this handler even if the
                // factory returns an instance that is already wired.
                CurrentUpdateForm.OnClosed -= CurrentUpdateForm_OnClosed;
                CurrentUpdateForm.OnClosed += CurrentUpdateForm_OnClosed;
                // Automatic saving is turned off when verification reports an update of the
                // current piece.
                CurrentUpdateForm.ShouldDoAutomaticSave = !verifyresult.IsCurrentPieceUpdate;
                CurrentUpdateForm.PiecesOutOfRange = verifyresult.OutOfRangeInList;
                CurrentUpdateForm.Start(verifyresult.DataToUpdate);
            }
            catch (IMOpenAPI.RestException ex)
            {
                // REST failures are logged and rethrown only when the response content contains
                // the marker text, otherwise swallowed; both catch blocks clear the state so a
                // later Start can go ahead.
                CurrentUpdateForm = null;
                IsInProgress = false;
                Log.LogEntry(ex);
                if (ex.Content.Contains("29e6bfdb-a317-4b07-93e4-d36877a88b56")) { throw ex; }
            }
            catch (Exception ex)
            {
                CurrentUpdateForm = null;
                IsInProgress = false;
                Log.LogEntry(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Update types without a case show nothing.
        /// </summary>
        private void ShowMessage(UpdateType t)
        {
            switch (t)
            {
                case UpdateType.SelectedSnapshots:
                    Show(language.RL0121);
                    break;
                case UpdateType.Sheet:
                    Show(language.RL0122);
                    break;
                case UpdateType.SelectedCells:
                    Show(language.RL0120);
                    break;
                case UpdateType.Workbook:
                    Show(language.RL0015);
                    break;
                default:
                    break;
            }

            return;
        }

        /// <summary>
        /// Returns true when the caller must stop: either the field is still set because a
        /// migration window is open, or one was just launched. When no migration is needed, the
        /// data is moved to the current version, the field is cleared and false lets the update go
        /// on.
        /// </summary>
        private async Task<bool> LaunchMigration()
        {
            if (this.Migration != null)
            {
                return true;
            }

            try
            {
                bool waslaunched = false;
                this.Migration = UpdateFormControllerFactory.CreateMigrationManagerController();
                if (this.Migration.IsMigrationNeeded())
                {
                    this.Migration.OnClose += Migration_OnClose;
                    waslaunched = true;
                    await this.Migration.LaunchForm();
                }
                else
                {
                    this.Migration.UpdateToCurrentVersion();
                    this.Migration = null;
                }

                return waslaunched;
            }
            catch (Exception)
            {
                // Cleared before rethrowing so the next Start checks for migration again.
                this.Migration = null;
                throw;
            }
        }

        private void Migration_OnClose(object sender, EventArgs e)
        {
            this.Migration.OnClose -= Migration_OnClose;
            // Clearing the field is what lets the next Start get past LaunchMigration.
            this.Migration = null;
        }

        /// <summary>
        /// Detaches from the window, clears the in-progress flag and passes the close on to this
        /// controller's listeners.
        /// </summary>
        public void CurrentUpdateForm_OnClosed(object sender, EventArgs e)
        {
            CurrentUpdateForm.OnClosed -= CurrentUpdateForm_OnClosed;
            CurrentUpdateForm = null;
            IsInProgress = false;
            OnClosed?.Invoke(this, e);
        }
        private void Show(string msg)
        {
            Show(msg, language.RL0003);
        }

        private void Show(string msg, string caption)
        {
            PolyMessageBox.Show(msg, caption);
        }

        private bool ShowSaveInstancesDialog()
        {
            return PolyDialog.ShowOkDialog();
        }
    }
}
