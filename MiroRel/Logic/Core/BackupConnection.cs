/*
 * Saves the workbook's active connection context (workspace path, project, workspace, piece and
 * schema type) and later brings the workbook back to it. Backup must run before Restore: it
 * records whether the workbook was connected, and if it was not, Restore returns an unchanged
 * status. Restore first reconnects through the routing table when the workbook is disconnected or
 * now points at another workspace or project. It then reopens the saved piece by name if a
 * different one is active. The returned RestoreStatus says which of the two steps happened.
 */
namespace MiroRel.Logic.Core
{
    using MiroRel.Polyworks;
    using MiroRel.Util;
    using PWInspector.Common.Models;
    using System;
    using System.Threading.Tasks;

    public class BackupConnection : LogicBase, IBackupConnection
    {
        public string WorkspacePath { get; private set; }

        public string ProjectId { get; private set; }

        public string ProjectName { get; private set; }

        public string WorkspaceId { get; private set; }

        public string WorkspaceName { get; private set; }

        public string PieceId { get; private set; }

        public string PieceName { get; private set; }

        public string SchemaType { get; private set; }

        private IRoutingTable RoutingTable { get; set; }

        public BackupConnection(IReportWorkbook wb) : base(wb)
        {
            this.Init(new RoutingTable());
        }

        public BackupConnection(IReportWorkbook wb, IRoutingTable table) : base(wb)
        {
            this.Init(table);
        }

        private void Init(IRoutingTable table)
        {
            this.WasConnected = false;
            this.RoutingTable = table;
        }

        /// <summary>
        /// Set only by Backup and false until then, so calling Restore before any Backup returns a
        /// status with both flags false.
        /// </summary>
        private bool WasConnected { get; set; }

        public void Backup()
        {
            // When the workbook is disconnected, the earlier snapshot fields are left as they are,
            // but Restore ignores them because this flag gates it.
            WasConnected = this.ReportWorkbook.IsConnected;
            if (!WasConnected)
            {
                return;
            }

            WorkspacePath = DataSource.GetWorkspacePath();
            ProjectId = this.ReportWorkbook.Context.ActiveProject.Id;
            ProjectName = this.ReportWorkbook.Context.ActiveProject.Name;
            WorkspaceId = this.ReportWorkbook.Context.ActiveWorkspace.Id;
            WorkspaceName = this.ReportWorkbook.Context.ActiveWorkspace.Name;
            PieceId = this.ReportWorkbook.Context.ActivePiece.Id;
            PieceName = this.ReportWorkbook.Context.ActivePiece.BaseName;
            SchemaType = this.ReportWorkbook.Context.ActivePiece.SchemaType;
        }

        public async Task<RestoreStatus> Restore(bool skipNextUpdateOnPieceRestore = false)
        {
            RestoreStatus status = new RestoreStatus
            {
                PieceWasChanged = false,
                WasReconnected = false
            };

            if (!WasConnected)
            {
                return status;
            }

            // Reconnecting starts an instance server for the saved workspace path and project
            // name, then connects the workbook to the data source that call returns.
            if (await NeedsReconnection(WorkspaceId, ProjectId))
            {
                var data = await RoutingTable.StartInstanceServer(WorkspacePath, ProjectName);
                await this.ReportWorkbook.Connect(data.DataSource);
                status.WasReconnected = true;
            }

            // Pieces are compared by base name, not id. If the workbook is still not connected
            // after the reconnection step, the piece step is skipped.
            if (this.ReportWorkbook.IsConnected
                && this.ReportWorkbook.Context.ActivePiece.BaseName != PieceName)
            {
                // The caller's flag value is kept so it can be put back if opening the piece
                // throws. On success the flag is left as set here.
                var skipNextUpdate = this.ReportWorkbook.SkipNextUpdateOnPieceChange;
                
                if (skipNextUpdateOnPieceRestore)
                {
                    this.ReportWorkbook.SkipNextUpdateOnPieceChange = true;
                }

                try
                {
                    // The last argument to OpenPieceCOM is true only when the saved schema type is
                    // exactly "PieceTemplate".
                    if (SchemaType == "PieceTemplate")
                    {
                        this.ReportWorkbook.DataSource.OpenPieceCOM(
                            WorkspacePath,
                            ProjectName,
                            PieceName,
                            true);
                    }
                    else
                    {
                        this.ReportWorkbook.DataSource.OpenPieceCOM(
                            WorkspacePath,
                            ProjectName,
                            PieceName,
                            false);
                    }
                }
                catch
                {
                    // Puts the caller's flag back before rethrowing, so a failed open does not
                    // leave the next update suppressed.
                    this.ReportWorkbook.SkipNextUpdateOnPieceChange = skipNextUpdate;
                    throw;
                }

                status.PieceWasChanged = true;
            }

            return status;
        }

        /// <summary>
        /// Returns true at once when disconnected. Otherwise it refreshes the context first, so the
        /// comparison uses the current workspace and project ids rather than earlier ones.
        /// </summary>
        private async Task<bool> NeedsReconnection(string wsId, string projectId)
        {
            if (!this.ReportWorkbook.IsConnected)
            {
                return true;
            }
            
            await this.ReportWorkbook.UpdateContext();
            WorkbookContext c = this.ReportWorkbook.Context;
            if (c.ActiveWorkspace.Id != wsId || c.ActiveProject.Id != projectId)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Result of Restore. Both flags start false and are set only by the steps that actually ran.
    /// </summary>
    public class RestoreStatus
    {
        public bool WasReconnected { get; set; }

        public bool PieceWasChanged { get; set; }

        public RestoreStatus()
        {
            this.WasReconnected = false;
            this.PieceWasChanged = false;
        }
    }
}
