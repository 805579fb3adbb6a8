/*
 * Runs an update over a list of UpdateData items, one project at a time. For each item,
 * UpdateProject connects the workbook to that project's instance if needed and calls the workbook
 * update chosen by UpdateType, with a filter that holds only that project. While an update runs,
 * Progress copies the counts into the item and raises OnUpdate. Start takes a connection backup
 * before the loop and restores it after. It then saves the projects when automatic save is on and
 * no cancel was requested.
 */
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using MiroRel.Util;
using PWInspector.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI.Forms.Update
{
    /// <summary>
    /// Updates the report objects of the scope project by project: connects the workbook to each
    /// project's instance, updates what refers to that project (changing pieces as needed), then
    /// puts the workbook's connection and piece back as they were and saves the projects.
    /// </summary>
    public class UpdateFormLogic : LogicBase, IUpdateFormLogic
    {
        /// <summary>
        /// Carries the item of the project whose update threw, after the exception was logged.
        /// </summary>
        public event EventHandler<UpdateData> OnError;
        public event EventHandler OnFinish;
        /// <summary>
        /// Raised on each progress notification with the same item, whose Progress and
        /// PiecesUpdated were just changed.
        /// </summary>
        public event EventHandler<UpdateData> OnUpdate;

        /// <summary>
        /// Sheet, SelectedCells and SelectedSnapshots pick their own update call; any other value
        /// updates the whole workbook.
        /// </summary>
        public UpdateType UpdateType { get; set; }

        public bool ShouldDoAutomaticSave { get; set; }

        private IRoutingTable RoutingTable { get; set; }

        private IBackupConnection BackupConnection { get; set; }

        private IUpdateProcessLogic ProcessLogic { get; set; }

        public UpdateFormLogic(IReportWorkbook workbook) : base(workbook)
        {
            this.UpdateType = UpdateType.Workbook;
            this.ShouldDoAutomaticSave = true;
            this.RoutingTable = new RoutingTable();
            this.BackupConnection = new BackupConnection(workbook);
            this.ProcessLogic = new UpdateProcessLogic(workbook);
        }

        /// <summary>
        /// A project that fails is reported through OnError and the next one goes on. OnFinish is
        /// raised in every case, after the connection was restored.
        /// </summary>
        public async Task Start(List<UpdateData> toUpdate, CancellationToken token = default)
        {
            try
            {
                // Taken before any UpdateProject call can connect the workbook elsewhere, so
                // Restore returns to the connection held before the run.
                this.BackupConnection.Backup();
                foreach (UpdateData data in toUpdate)
                {
                    // Checked only between projects; the project under way gets the token itself.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    try
                    {
                        await this.UpdateProject(data, token);
                    }
                    catch (Exception ex)
                    {
                        Log.LogEntry("Error updating project " + data.ProjectName, ex);
                        this.OnError?.Invoke(this, data);
                    }
                }

                // The piece put back is not updated again on its change notification.
                await this.BackupConnection.Restore(true);

                if (this.ShouldDoAutomaticSave && !token.IsCancellationRequested)
                {
                    await this.ProcessLogic.SaveProjects(toUpdate, true, token);
                }
            }
            catch (Exception ex)
            {
                // Backup, Restore or SaveProjects failing ends the run here; nothing is rethrown,
                // so a caller awaiting Start sees no exception.
                Log.LogEntry("Error on update", ex);
            }
            finally
            {
                this.OnFinish?.Invoke(this, EventArgs.Empty);
            }
        }

        private async Task UpdateProject(UpdateData data, CancellationToken token)
        {
            if (!this.IsConnectedTo(data))
            {
                // The instance is started by the workspace's full path and the project's name, not
                // by their ids.
                DataSourceData source = await this.RoutingTable.StartInstanceServer(data.WorkspaceFullPath, data.ProjectName);
                await this.ReportWorkbook.Connect(source.DataSource);
            }

            // Fresh lists per call, so pieces and counts from an earlier run of the same item do
            // not carry over.
            data.PiecesUpdated = new List<UpdatePiece>();
            data.Progress = new ProgressUpdate();
            UpdateFilter filter = new UpdateFilter(new List<Context>
            {
                new Context { Workspace = data.WorkspaceId, WorkspaceName = data.WorkspaceName, Project = data.ProjectId, ProjectName = data.ProjectName }
            });

            // Kept in a variable so the very same delegate can be removed in the finally block; a
            // new lambda there would remove nothing.
            EventHandler<ProgressUpdate> progress = (sender, e) => this.Progress(data, e);
            this.ReportWorkbook.Update.OnProgress += progress;
            try
            {
                switch (this.UpdateType)
                {
                    case UpdateType.Sheet:
                        await this.ReportWorkbook.UpdateCurrentSheetAsync(filter, token);
                        break;
                    case UpdateType.SelectedCells:
                        await this.ReportWorkbook.UpdateSelectedCellsAsync(filter, token);
                        break;
                    case UpdateType.SelectedSnapshots:
                        await this.ReportWorkbook.UpdateSelectedSnapshotsAsync(filter, token);
                        break;
                    default:
                        await this.ReportWorkbook.UpdateWorkbookAsync(filter, token);
                        break;
                }
            }
            finally
            {
                // Removed even on failure or cancel; left attached, the next project's progress
                // would also be written into this item.
                this.ReportWorkbook.Update.OnProgress -= progress;
            }
        }

        /// <summary>
        /// Takes the running count and marks the piece of the object just updated.
        /// </summary>
        private void Progress(UpdateData data, ProgressUpdate e)
        {
            data.Progress.IndexProgress = e.IndexProgress;
            data.Progress.TotalProgress = e.TotalProgress;
            data.Progress.Current = e.Current;

            string piece = e.Current?.Context?.PieceIdOrName;
            // Objects name a piece by id or by name, so both are compared; an object naming a
            // piece "Door" marks the piece whose Name is "Door".
            UpdatePiece updated = data.PiecesToUpdate.FirstOrDefault(p => p.Id == piece || p.Name == piece);
            // A piece shared by several objects is added only once.
            if (updated != null && !data.PiecesUpdated.Exists(p => p.Id == updated.Id))
            {
                data.PiecesUpdated.Add(updated);
            }

            this.OnUpdate?.Invoke(this, data);
        }

        private bool IsConnectedTo(UpdateData data)
        {
            // IsConnected is tested first, so the active workspace and project are read only when
            // there is a connection.
            return this.ReportWorkbook.IsConnected
                && this.ReportWorkbook.Context.ActiveWorkspace.Id == data.WorkspaceId
                && this.ReportWorkbook.Context.ActiveProject.Id == data.ProjectId;
        }
    }
}
