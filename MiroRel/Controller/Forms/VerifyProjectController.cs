/*
 * Runs the checks that come before an update while a cancellable loading form is shown. It
 * launches instances for unknown objects, finds the data to update, validates the projects and
 * works out whether an automatic-save warning is needed, collecting everything into a
 * VerifyProjectResponse. The loading form's cancel event cancels the token source of the current
 * run. Each stage checks that token first, so a cancel skips every later stage and leaves their
 * fields at the response defaults. The form and the token source exist only for the length of one
 * VerifyProjects call.
 */
using MiroRel.Controller.Factory;
using MiroRel.Controller.Forms.Update;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms.Update;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{
    public class VerifyProjectController : IVerifyProjectController
    {
        private IUpdateProcessLogic Logic { get; set; }
        private ILoadingForm Form { get; set; }
        private ILaunchInstancesController LaunchInstancesController { get; set; }
        private IViewFactory ViewFactory { get; set; }
        private CancellationTokenSource CurrentCancellationToken { get; set; }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public VerifyProjectController(IReportWorkbook workbook, ILaunchInstancesController launchController, IViewFactory factory)
        {
            ViewFactory = factory;
            this.Logic = new UpdateProcessLogic(workbook);
            this.LaunchInstancesController = launchController;
        }

        public VerifyProjectController(IUpdateProcessLogic logic, ILaunchInstancesController launchController, IViewFactory factory)
        {
            ViewFactory = factory;
            this.Logic = logic;
            this.LaunchInstancesController = launchController;
        }

        public async Task<VerifyProjectResponse> VerifyProjects(UpdateType t)
        {
            VerifyProjectResponse response = new VerifyProjectResponse();
            try
            {
                CurrentCancellationToken = new CancellationTokenSource();
                CancellationToken token = CurrentCancellationToken.Token;
                Form = ViewFactory.CreateLoadingForm();
                Form.OnCancel += Form_OnCancel;
                Form.ShowForm();
                Form.BackUpCursor();
                Form.SetLoadingCursor();

                // The short delay hands back control after the form is shown and before the first
                // stage starts.
                await Task.Delay(10);
                if (!token.IsCancellationRequested)
                {
                    bool LaunchedInstances = await this.LaunchInstancesController.LaunchInstances(t, token);
                    response.LaunchedInstances = LaunchedInstances;
                    // If the user declines the file dialog, the run ends early with
                    // LaunchedInstances false and WasCanceled left false; the finally block still
                    // closes the form.
                    if (!response.LaunchedInstances)
                    {
                        return response;
                    }
                }
                if (!token.IsCancellationRequested)
                {
                    response.DataToUpdate = await this.Logic.FindDataToUpdate(t, CurrentCancellationToken.Token);
                    response.OutOfRangeInList = this.Logic.OutOfRangeInList;
                }
                if (!token.IsCancellationRequested)
                {
                    response.ProjectsToUpdate = await this.Logic.ValidateProjectsWereFound(t);
                }

                if (!token.IsCancellationRequested)
                {
                    response.IsCurrentPieceUpdate = Logic.IsCurrentPieceUpdate(response.DataToUpdate);
                    // When the update is of the current piece, there is never a save warning and
                    // the save check is skipped.
                    response.ShouldWarnAutomaticSave = !response.IsCurrentPieceUpdate;
                }
                // Otherwise the warning stays true unless save statuses are read, and then it is
                // true only if some entry is unsaved. With an empty DataToUpdate it stays true and
                // SaveStatus stays null.
                if (!token.IsCancellationRequested && response.DataToUpdate.Count() > 0 && !response.IsCurrentPieceUpdate)
                {
                    response.SaveStatus = await this.Logic.GetSaveStatus(response.DataToUpdate, token);
                    response.ShouldWarnAutomaticSave = response.SaveStatus.Exists(e => !e.IsSaved);
                }
                response.WasCanceled = token.IsCancellationRequested;
            }
            finally
            {
                // Disposing and clearing the source turns a late cancel click into a no-op through
                // the null check in Form_OnCancel.
                CurrentCancellationToken.Dispose();
                CurrentCancellationToken = null;
                Form.RestoreCursor();
                Form.CloseForm();
                Form = null;
            }
            return response;
        }

        public async Task<ProjectsToUpdate> ValidateProjectsWereFound(UpdateType t)
        {
            return await this.Logic.ValidateProjectsWereFound(t);
        }

        /// <summary>
        /// Ignores clicks that come after the run has ended or after a first cancel.
        /// </summary>
        private void Form_OnCancel(object sender, EventArgs e)
        {
            if (CurrentCancellationToken != null && !CurrentCancellationToken.IsCancellationRequested)
            {
                CurrentCancellationToken.Cancel();
            }
        }
    }

    public class LoadingFormModel
    {
        public string Title { get; set; }
        public string CancelBtnText { get; set; }

        public LoadingFormModel()
        {
            Title = Resources.Language.language.RL0118;
            CancelBtnText = Resources.Language.language.RL0011;
        }
    }
    /// <summary>
    /// A cancelled or early-ended run returns these defaults: an empty DataToUpdate, a new
    /// ProjectsToUpdate, a null save warning and a null SaveStatus.
    /// </summary>
    public class VerifyProjectResponse
    {
        public List<UpdateData> DataToUpdate { get; set; }
        public bool? ShouldWarnAutomaticSave { get; set; }
        public bool? WasCanceled { get; set; }
        public bool IsCurrentPieceUpdate { get; set; }
        public bool LaunchedInstances { get; set; }
        public ProjectsToUpdate ProjectsToUpdate { get; set; }
        public List<SaveVerificationStatus> SaveStatus { get; set; }
        public bool OutOfRangeInList { get; set; }

        public VerifyProjectResponse()
        {
            IsCurrentPieceUpdate = false;
            DataToUpdate = new List<UpdateData>();
            ShouldWarnAutomaticSave = null;
            WasCanceled = false;
            LaunchedInstances = false;
            ProjectsToUpdate = new ProjectsToUpdate();
            OutOfRangeInList = false;
        }
    }
}
