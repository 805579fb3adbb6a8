/*
 * Prepares a workbook update: it finds which project data needs updating, checks whether each
 * source project has unsaved changes, saves those projects, and decides whether an external
 * launcher is needed. The launcher, data finder and routing table are either built from the
 * workbook or passed in. The finder is queried only after pending UDFs are registered on the
 * workbook. Save checks use the workbook's own data source when it is connected to the same
 * workspace and project; otherwise they start a routed instance server, query it, then release it.
 */
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI.Forms.Update
{
    public class UpdateProcessLogic : LogicBase, IUpdateProcessLogic
    {
        /// <summary>
        /// Copied from the finder only when FindDataToUpdate reaches the finder; a cancelled call
        /// leaves the previous value.
        /// </summary>
        public bool OutOfRangeInList { get; set; }
        private ILauncher Launcher { get; set; }
        private IUpdateDataFinder UpdateDataFinder { get; set; }
        private IRoutingTable RoutingTable { get; set; }
        public IReportWorkbook WorkBook { get; set; }

        public UpdateProcessLogic(IReportWorkbook workbook) : base(workbook)
        {
            // Builds concrete collaborators from the workbook; the other constructor lets callers
            // supply their own.
            Init(new Launcher(workbook), new UpdateDataFinder(workbook), new RoutingTable());
            WorkBook = workbook;
        }

        public UpdateProcessLogic(IReportWorkbook workbook, ILauncher launcher, IUpdateDataFinder finder, IRoutingTable routingtable) : base(workbook)
        {
            Init(launcher, finder, routingtable);
            WorkBook = workbook;
        }

        private void Init(ILauncher launcher, IUpdateDataFinder finder, IRoutingTable routingtable)
        {
            Launcher = launcher;
            UpdateDataFinder = finder;
            RoutingTable = routingtable;
        }

        public async Task<List<UpdateData>> FindDataToUpdate(UpdateType t, CancellationToken token = default(CancellationToken))
        {
            var c = ReportWorkbook;
            var updateData = new List<UpdateData>();

            // Cancellation returns an empty list instead of throwing, so callers cannot tell it
            // apart from there being nothing to update.
            if (token.IsCancellationRequested)
                return updateData;

            await c.RegisterPendingUDF();

            if (token.IsCancellationRequested)
                return updateData;
            updateData = await UpdateDataFinder.FindDataToUpdate(t, token);
            OutOfRangeInList = UpdateDataFinder.OutOfRangeInList;
            return updateData;
        }

        public async Task<List<SaveVerificationStatus>> GetSaveStatus(List<UpdateData> dataToUpdate, CancellationToken token = default(CancellationToken))
        {
            var res = new List<SaveVerificationStatus>();
            // On cancellation the remaining items are skipped, so the result can be shorter than
            // the input: with 3 items and a cancel after the first, one status is returned.
            for (int i = 0; i < dataToUpdate.Count; i++)
            {
                if (token.IsCancellationRequested)
                    continue;
                var result = await IsUnsaved(dataToUpdate[i], token);
                // IsSaved is the inverse of IsUnsaved for the same entry.
                res.Add(new SaveVerificationStatus { UpdateData = dataToUpdate[i], IsSaved = !result });
            }
            return res;
        }

        /// <summary>
        /// Returns true only when connected and every entry targets the active workspace and
        /// project with at most one piece, which must be the active one. Entries with no pieces
        /// pass, and an empty list returns true.
        /// </summary>
        public bool IsCurrentPieceUpdate(List<UpdateData> data)
        {
            if (!ReportWorkbook.IsConnected)
                return false;

            var context = ReportWorkbook.Context;
            foreach (var d in data)
            {
                if (d.WorkspaceId != context.ActiveWorkspace.Id || d.ProjectId != context.ActiveProject.Id)
                    return false;

                if (d.PiecesToUpdate.Count() > 1)
                    return false;

                if (d.PiecesToUpdate.Count() == 1 && d.PiecesToUpdate.First().Id != context.ActivePiece.Id)
                    return false;
            }

            return true;
        }

        public async Task<ProjectsToUpdate> ValidateProjectsWereFound(UpdateType t)
        {
            await ReportWorkbook.RegisterPendingUDF();
            return await UpdateDataFinder.ValidateProjectsWereFound(t);
        }

        /// <summary>
        /// A launch is needed only when the workbook is not connected and neither the metrology
        /// suite nor SDK activation is available. The checks run in that order and stop at the
        /// first one that rules a launch out.
        /// </summary>
        public bool LaunchReviewerIsNeeded()
        {
            if (ReportWorkbook.IsConnected)
                return false;
            if (Launcher.IsMetrologySuiteAvailable())
                return false;
            if (Launcher.IsSDKActivationAvailable())
                return false;
            return true;
        }

        public async Task SaveProjects(List<UpdateData> unsavedProjects, bool skipNotification = false, CancellationToken token = default(CancellationToken))
        {
            foreach (var instance in unsavedProjects)
            {
                // Cancellation stops before the next project; projects already saved stay saved.
                if (token.IsCancellationRequested)
                    return;
                var server = await RoutingTable.StartInstanceServer(instance.WorkspaceFullPath, instance.ProjectName);
                if (token.IsCancellationRequested)
                    return;
                SaveProject(server, instance, skipNotification);
            }
        }


        private void SaveProject(DataSourceData server, UpdateData instance, bool skipNotification)
        {
            // The save notification is suppressed only when the caller asks for it and this is the
            // project the workbook is connected to.
            var currentlyConnected = skipNotification && IsCurrentlyConnected(instance);
            // The previous flag is kept so it can be restored if the save throws; after a
            // successful save the flag stays as set.
            bool save = ReportWorkbook.SkipNextSaveNotification;
            try
            {
                if (currentlyConnected)
                    ReportWorkbook.SkipNextSaveNotification = true;
                server.DataSource.SaveProject(instance.WorkspaceFullPath, instance.ProjectName);
            }
            catch
            {
                ReportWorkbook.SkipNextSaveNotification = save;
                throw;
            }
        }

        private async Task<bool> IsUnsaved(UpdateData instance, CancellationToken token = default(CancellationToken))
        {
            DataSourceData serverData = null;
            bool result = false;
            try
            {
                // The connected project is answered from the workbook's data source without
                // starting a server, so serverData stays null and the finally block does nothing.
                if (IsCurrentlyConnected(instance))
                {
                    return ReportWorkbook.DataSource.GetSaveStatus() == SaveStatus.Unsaved;
                }

                serverData = await RoutingTable.StartInstanceServer(instance.WorkspaceFullPath, instance.ProjectName);
                await serverData.DataSource.StartListening();
                result = (serverData.DataSource.GetSaveStatus() == SaveStatus.Unsaved);
            }
            finally
            {
                // The routed data source stops listening whether the status query succeeded or
                // threw.
                if (serverData != null && serverData.DataSource != null)
                    serverData.DataSource.StopListeningAndForget();
            }

            return result;

        }

        private bool IsCurrentlyConnected(UpdateData data)
        {
            bool currentlyConnected = false;
            if (ReportWorkbook.IsConnected)
            {
                // Only workspace and project ids are compared; the active piece is not checked
                // here, unlike in IsCurrentPieceUpdate.
                if (data.WorkspaceId == ReportWorkbook.Context.ActiveWorkspace.Id && data.ProjectId == ReportWorkbook.Context.ActiveProject.Id)
                {
                    currentlyConnected = true;
                }
            }

            return currentlyConnected;
        }


    }

    public class SaveVerificationStatus
    {
        public bool IsSaved { get; set; }
        public UpdateData UpdateData { get; set; }
    }

}
