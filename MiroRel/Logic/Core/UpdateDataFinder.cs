using LanroVel.Inspector;
using MiroRel.Polyworks;
using PWInspector.Common.Models;
using PWInspectorCOM;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// Finds, for the report objects in the scope of an update, the running instances whose
    /// projects they refer to and the pieces of those projects they name.
    /// </summary>
    public class UpdateDataFinder : LogicBase, IUpdateDataFinder
    {
        /// <summary>
        /// The instance lists at most this many pieces of a project, as the task pane's tree does.
        /// </summary>
        private const int PiecesRange = 1000;

        public bool OutOfRangeInList { get; set; }

        private IRoutingTable RoutingTable { get; set; }

        public UpdateDataFinder(IReportWorkbook workbook) : base(workbook)
        {
            this.RoutingTable = new RoutingTable();
        }

        public UpdateDataFinder(IReportWorkbook workbook, IRoutingTable routingTable) : base(workbook)
        {
            this.RoutingTable = routingTable;
        }

        /// <summary>
        /// One item per running project that some object of the scope refers to, with the pieces
        /// the objects name; objects of projects no instance has open give no item.
        /// </summary>
        public async Task<List<UpdateData>> FindDataToUpdate(UpdateType updateType, CancellationToken token = default)
        {
            List<UpdateData> result = new List<UpdateData>();
            this.OutOfRangeInList = false;

            List<IReportObject> objects = this.GetObjects(updateType);
            if (objects.Count == 0)
            {
                return result;
            }

            foreach (DataSourceData source in await this.GetDataSources(token))
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                Context context = source.Context;
                List<IReportObject> projectObjects = objects.Where(e => context.IsProjectContext(e.Context.WorkspaceIdOrName, e.Context.ProjectIdOrName)).ToList();
                // Two instances with the same project open update it once.
                if (projectObjects.Count == 0 || result.Exists(e => e.WorkspaceId == source.WorkspaceId && e.ProjectId == source.ProjectId))
                {
                    continue;
                }

                result.Add(new UpdateData
                {
                    WorkspaceId = source.WorkspaceId,
                    WorkspaceName = source.WorkspaceName,
                    WorkspaceFullPath = source.WorkspaceFullPath,
                    ProjectId = source.ProjectId,
                    ProjectName = source.ProjectName,
                    Instance = source,
                    PiecesToUpdate = await this.FindPieces(source, projectObjects)
                });
            }

            return result;
        }

        public async Task<ProjectsToUpdate> ValidateProjectsWereFound(UpdateType updateType)
        {
            ProjectsToUpdate result = new ProjectsToUpdate();

            List<IReportObject> objects = this.GetObjects(updateType);
            if (objects.Count == 0)
            {
                result.EmptySelection = true;
                return result;
            }

            List<Context> sources = (await this.GetDataSources()).Select(e => e.Context).ToList();
            int notFound = objects.Count(o => !sources.Exists(c => c.IsProjectContext(o.Context.WorkspaceIdOrName, o.Context.ProjectIdOrName)));

            result.NoProjectFound = notFound == objects.Count;
            result.AtLeastOneProjectNotFound = notFound > 0;
            return result;
        }

        /// <summary>
        /// The report objects of the scope: the workbook's, the active sheet's, or the selected
        /// formulas or snapshots.
        /// </summary>
        private List<IReportObject> GetObjects(UpdateType updateType)
        {
            switch (updateType)
            {
                case UpdateType.Sheet:
                    return this.ReportWorkbook.GetCurrentSheetObjects();
                case UpdateType.SelectedCells:
                    return new List<IReportObject>(this.ReportWorkbook.GetSelectedFormulas());
                case UpdateType.SelectedSnapshots:
                    return new List<IReportObject>(this.ReportWorkbook.GetSelectedSnaps());
                default:
                    return this.ReportWorkbook.GetReportObjects();
            }
        }

        /// <summary>
        /// The pieces of the project that the objects name, by id or name. A named piece missing
        /// from a list as long as the range means the list was cut short.
        /// </summary>
        private async Task<List<UpdatePiece>> FindPieces(DataSourceData source, List<IReportObject> objects)
        {
            List<UpdatePiece> pieces = new List<UpdatePiece>();
            List<string> names = objects.Select(e => e.Context.PieceIdOrName).Where(e => !string.IsNullOrEmpty(e)).Distinct().ToList();
            if (names.Count == 0)
            {
                return pieces;
            }

            List<PieceBase> projectPieces = await source.DataSource.GetPiecesBase(source.WorkspaceId, source.ProjectId);
            foreach (string name in names)
            {
                PieceBase piece = projectPieces.FirstOrDefault(e => e.Id == name || e.BaseName == name);
                if (piece == null)
                {
                    this.OutOfRangeInList |= projectPieces.Count >= PiecesRange;
                    continue;
                }

                if (!pieces.Exists(e => e.Id == piece.Id))
                {
                    pieces.Add(new UpdatePiece { Id = piece.Id, Name = piece.BaseName });
                }
            }

            return pieces;
        }

        /// <summary>
        /// Starts the REST server of every running instance.
        /// </summary>
        private async Task<List<DataSourceData>> GetDataSources(CancellationToken token = default)
        {
            List<DataSourceData> sources = new List<DataSourceData>();
            foreach (ReturnInstance instance in this.RoutingTable.FindDataSources())
            {
                if (token.IsCancellationRequested)
                {
                    break;
                }

                sources.Add(await this.RoutingTable.StartInstanceServer(instance.WorkspaceName, instance.ProjectName));
            }

            return sources;
        }
    }
}
