/*
 * Drives the legacy conversion form. It fills the form's strings and shows the form, and on the
 * form's convert event it runs a cancellable conversion that may first launch instances and then
 * migrates. The migration's progress reports are mapped onto the form's bar. Cancellation holds a
 * token source only while a conversion runs, and the close and cancel handlers use its presence to
 * choose between cancelling that run and closing the form at once. Finished, cancelled and failed
 * runs close the form and raise OnClose for the owner.
 */
using MiroRel.Logic.Core;
using MiroRel.Util;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{

    public class MigrationLegacyController : IMigrationLegacyController
    {
        private string DialogMsgSuccessCase { get; set; }
        public event EventHandler OnClose;
        /// <summary>
        /// Part of the bar, in percent of the total, reserved for launching instances before
        /// migration progress is added on top. The form-based constructor sets it to 20; the other
        /// constructor leaves it at zero.
        /// </summary>
        private int LaunchInstancesProgress { get; set; }

        private IMigrationForm Form { get; set; }
        private IMigrationDialog Dialog { get; set; }

        private Logic.IMigrationProcess Migration { get; set; }
        private CancellationTokenSource Cancellation { get; set; }

        private MigrationErrorHandler ErrorHandler { get; set; }
        private ILaunchInstancesController LaunchInstances { get; set; }

        public bool MigrationDone
        {
            get
            {
                return Migration.MigrationDone;
            }
            set
            {
            }
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public MigrationLegacyController(IMigrationForm form, IMigrationDialog dlg, ILaunchInstancesController launchInstances)
        {
            Cancellation = null;
            LaunchInstances = launchInstances;
            Form = form;
            Form.OnConvert += Form_OnConvert;
            Form.OnClose += Form_OnClose;
            Form.OnCancel += Form_OnCancel;
            Dialog = dlg;
            Migration = new Logic.MigrationLegacyProcess();
            Migration.OnProgress += Migration_OnProgress;
            ErrorHandler = new MigrationErrorHandler(Dialog);
            LaunchInstancesProgress = 20;
            SetStrings();
        }
        /// <summary>
        /// No form or migration events are subscribed here, so Convert has to be called directly,
        /// and progress reports from the migration do not reach Progress.
        /// </summary>
        public MigrationLegacyController(IMigrationForm form, IMigrationDialog dlg, Logic.IMigrationProcess migration)
        {
            Cancellation = null;
            Form = form;
            Dialog = dlg;
            Migration = migration;
            ErrorHandler = new MigrationErrorHandler(Dialog);
            SetStrings();
        }

        private void SetStrings()
        {
            Form.Model.Strings.Title = Resources.Language.language.RL0037;
            Form.Model.Strings.MainMessage = Resources.Language.language.RL0091;
            Form.Model.Strings.ProgressMessage = Resources.Language.language.RL0093;
            Form.Model.Strings.CancelButton = Resources.Language.language.RL0011;
            Form.Model.Strings.ConvertButton = Resources.Language.language.RL0092;
            this.Dialog.SetLangModel(this.PrepareDialogLangModel());
            this.DialogMsgSuccessCase = Resources.Language.language.RL0094;
        }

        private MigrationDialogLangModel PrepareDialogLangModel()
        {
            return new MigrationDialogLangModel()
            {
                FormTitle = Resources.Language.language.RL0153,
                DefaultMessage = Resources.Language.language.RL0094
            };
        }

        public void Migration_OnProgress(object sender, Logic.ProgressMigration e)
        {
            Progress(e);
        }

        /// <summary>
        /// Switches the form to its running layout and draws the starting point. With the 20
        /// percent reserve, Progress(0, 100) already shows 20.
        /// </summary>
        private void StartProgress()
        {
            SetOnProgressFormState();
            Progress(0, 100);
        }

        private void Progress(int progress, int total)
        {
            Progress(new Logic.ProgressMigration()
            {
                Total = total,
                Progress = progress
            });
        }

        /// <summary>
        /// Spreads the reported fraction over the part of the bar above the reserve; legacyCount is
        /// the total minus the reserve. With a reserve of 20, total 100 and progress 50 give 100 -
        /// 20 = 80, then 20 + 80 × 0.5 = 60. Total 200 and progress 100 give 160, then 20 + 160 ×
        /// 0.5 = 100 out of 200. Exceptions from updating the form are logged and dropped here.
        /// </summary>
        private void Progress(Logic.ProgressMigration e)
        {
            try
            {
                int total = e.Total;
                int amount = e.Progress;
                double legacyCount = total - total * LaunchInstancesProgress / 100.0;
                double progressAdjustment = LaunchInstancesProgress + (legacyCount) * (amount * 1.0 / total);
                Form.Model.Progress = (int)Math.Round(progressAdjustment);
                Form.Model.ProgressTotal = total;
                Form.Render();
            }
            catch (Exception error)
            {
                Log.LogEntry(error);
            }
        }

        /// <summary>
        /// Runs the steps in order: running layout, optional instance launch, migration unless
        /// already cancelled, then the ending. After launching, the form is brought back and set to
        /// Progress(20, 100), which shows 20 + 80 × 0.2 = 36.
        /// </summary>
        public async Task Convert(CancellationToken token = default)
        {
            Exception error = null;
            try
            {
                StartProgress();
                if (Migration.ShouldLaunchInstances())
                {
                    // The launch result is not used here; migration follows unless the token is
                    // cancelled.
                    await this.LaunchInstances.LaunchInstances(UpdateType.Workbook, token);
                    Form.ActivateForm();
                    Progress(this.LaunchInstancesProgress, 100);
                }
                if (!token.IsCancellationRequested)
                {
                    await Migration.MigrateAsync(token);
                }
            }
            catch (Exception ex)
            {
                error = ex;
                Log.LogEntry(ex);
            }
            // On failure the form is hidden before the error dialog. If the user chooses to
            // continue anyway, the skip flag is set and the version is raised without migrating.
            // In every failure case the form is closed and the error is rethrown.
            if (error != null)
            {
                Form.HideForm();
                if (ErrorHandler.AskUser(error) == MigrationErrorUserResponse.ContinueAnyWay)
                {
                    Migration.SetSkipMigrationFlag(true);
                    Migration.UpdateToCurrentVersion();
                }
                CloseForm();
                throw error;
            }
            // A finished migration shows the success message even if the token was cancelled in
            // the meantime. A run that neither finished nor was cancelled leaves the form open.
            if (Migration.MigrationDone)
            {
                Form.HideForm();
                this.Dialog.ShowDialog(this.DialogMsgSuccessCase);
                CloseForm();
            }
            else if (token.IsCancellationRequested)
            {
                CloseForm();
            }
        }

        public bool IsMigrationNeeded()
        {
            return Migration.NeedsMigration();
        }

        /// <summary>
        /// Always returns false. The form is only shown here; conversion starts from its convert
        /// event.
        /// </summary>
        public bool LaunchForm()
        {
            SetStrings();
            SetInitialFormState();
            Form.Render();
            Form.ShowForm();
            return false;
        }

        public void UpdateToCurrentVersion()
        {
            Migration.UpdateToCurrentVersion();
        }

        public bool MigrationWasCompleted()
        {
            return this.MigrationDone;
        }

        private void CloseForm()
        {
            Form.CloseForm();
            OnClose?.Invoke(this, null);
        }
        private void SetInitialFormState()
        {
            Form.Model.ShowProgressBar = false;
            Form.Model.ShowConvertButton = true;
            Form.Model.CenterCancelButton = false;
        }
        public void SetOnProgressFormState()
        {
            Form.Model.ShowProgressBar = true;
            Form.Model.ShowConvertButton = false;
            Form.Model.ShowCancelButton = true;
            Form.Model.CenterCancelButton = true;
        }

        /// <summary>
        /// Exceptions from Convert, including a rethrown migration error, stop here and are only
        /// logged. Clearing Cancellation in finally makes later close or cancel clicks close the
        /// form directly.
        /// </summary>
        private async void Form_OnConvert(object sender, EventArgs e)
        {
            try
            {
                Cancellation = new CancellationTokenSource();
                await Convert(Cancellation.Token);
            }
            catch (Exception error)
            {
                Log.LogEntry(error);
            }
            finally
            {
                Cancellation = null;
            }
        }

        /// <summary>
        /// While a conversion runs, closing only requests cancellation; the form is closed later by
        /// Convert once it sees the token cancelled.
        /// </summary>
        private void Form_OnClose(object sender, EventArgs e)
        {
            if (Cancellation != null)
            {
                Cancellation.Cancel();
                return;
            }
            CloseForm();
        }

        /// <summary>
        /// Makes the same choice as Form_OnClose, but an exception from cancelling or closing is
        /// logged instead of thrown.
        /// </summary>
        private void Form_OnCancel(object sender, EventArgs e)
        {
            try
            {
                if (Cancellation != null)
                {
                    Cancellation.Cancel();
                }
                else
                {
                    CloseForm();
                }
            }
            catch (Exception error)
            {
                Log.LogEntry(error);
            }
        }
    }

    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class MigrationFormLangModel
    {
        public string Title { get; set; }
        public string MainMessage { get; set; }
        public string ProgressMessage { get; set; }
        public string ConvertButton { get; set; }
        public string CancelButton { get; set; }
    }

    public class MigrationDialogLangModel
    {
        public string FormTitle { get; set; }
        public string DefaultMessage { get; set; }
    }

    /// <summary>
    /// The defaults show both the progress bar and the convert button; LaunchForm switches to the
    /// initial layout before the form is shown.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class MigrationFormModel
    {
        public MigrationFormLangModel Strings { get; set; }
        public bool ShowConvertButton { get; set; }
        public bool ShowCancelButton { get; set; }
        public bool CenterCancelButton { get; set; }
        public bool ShowProgressBar { get; set; }
        public int Progress { get; set; }
        public int ProgressTotal { get; set; }

        public MigrationFormModel()
        {
            Strings = new MigrationFormLangModel();
            Progress = 0;
            ProgressTotal = 100;
            ShowConvertButton = true;
            ShowProgressBar = true;
            ShowCancelButton = true;
            CenterCancelButton = false;
        }
    }
}
