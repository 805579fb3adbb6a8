using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.Undo;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    /// <summary>
    /// Finds, in one sheet, the formulas and snapshots that name their piece by an id written
    /// before 2022, groups them by that id and project, and rewrites them to a chosen piece.
    /// </summary>
    public class SheetMigrationRemoveOldPieceId2022 : LogicBase, ISheetMigrationRemoveOldPieceId2022
    {
        /// <summary>
        /// A PW_ call in a formula; formulas written before 2020.1.2 have no IFERROR around it,
        /// later ones do.
        /// </summary>
        private static readonly Regex PWCall = new Regex(@"PW_\w+\s*\(", RegexOptions.IgnoreCase);

        /// <summary>
        /// Index of the piece argument of every PW_ function but PW_ProjectProperty, which has none.
        /// </summary>
        private const int PIECE_PARAM = 2;

        private IRoutingTable RoutingTable { get; set; }
        private FormulaUtil FormulaUtil { get; set; }
        private FormulaParser Parser { get; set; }

        /// <summary>
        /// The running servers, started once on the first calculation and kept for the others.
        /// </summary>
        private List<DataSourceData> Servers { get; set; }

        public SheetMigrationRemoveOldPieceId2022(IReportWorkbook book) : base(book)
        {
            RoutingTable = new RoutingTable();
            FormulaUtil = new FormulaUtil();
            Parser = new FormulaParser();
        }

        public bool ShouldMigrate(IReportSheet sheet)
        {
            return sheet.FindPWFormulas().Any(c => FindOldPieceCalls(c.Formula).Any())
                || sheet.GetSnaps().Any(s => IsOldPieceId(s.Context.Piece));
        }

        /// <summary>
        /// One group per old piece id and project; ids that are still pieces of their project are
        /// not old and are left out.
        /// </summary>
        public async Task<List<GroupToMigrateOldId>> CalcGroupsToMigrate(IReportSheet sheet)
        {
            var groups = new List<GroupToMigrateOldId>();

            foreach (ReportCell cell in sheet.FindPWFormulas())
            {
                foreach (PieceCall call in FindOldPieceCalls(cell.Formula))
                {
                    var group = await FindGroup(groups, sheet, call.Workspace, call.Project, call.Piece);
                    if (group == null)
                    {
                        continue;
                    }
                    if (!group.CellsToMigrate.Contains(cell))
                    {
                        group.CellsToMigrate.Add(cell);
                    }
                    if (group.FirstMatch == null)
                    {
                        group.FirstMatch = new FirstMatchMigration
                        {
                            Formula = cell.Formula,
                            Cell = CellName(cell.IndexRow, cell.IndexColumn),
                            Value = cell.Value?.ToString(),
                            Sheet = sheet.Name
                        };
                    }
                }
            }

            foreach (PWSnap snap in sheet.GetSnaps().Where(s => IsOldPieceId(s.Context.Piece)))
            {
                var group = await FindGroup(groups, sheet, snap.Context.WorkspaceIdOrName, snap.Context.ProjectIdOrName, snap.Context.Piece);
                group?.SnapsToMigrate.Add(new SnapToMigrate { Snap = snap, SheetId = sheet.Id });
            }

            return groups;
        }

        /// <summary>
        /// Each PW_ call of the given cells that names its project's old piece id is given the new
        /// piece's id; each snapshot takes the new piece into its context.
        /// </summary>
        public async Task Migrate(IReportSheet sheet, IEnumerable<ReportCell> cellsToMigrate, IEnumerable<SnapToMigrate> snapsToMigrate,
             PWInspector.Common.Models.Context projectCtx, PieceBase pieceToMigrate, CancellationToken token = default)
        {
            foreach (ReportCell cell in cellsToMigrate)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                string formula = cell.Formula;
                // From the last call back, so the positions of the earlier ones stay valid.
                foreach (PieceCall call in FindOldPieceCalls(formula).Where(c => projectCtx.IsProjectContext(c.Workspace, c.Project)).Reverse())
                {
                    int pos = formula.IndexOf(Quoted(call.Piece), call.PieceIndex, StringComparison.Ordinal);
                    formula = formula.Substring(0, pos) + Quoted(pieceToMigrate.Id) + formula.Substring(pos + Quoted(call.Piece).Length);
                }
                if (formula != cell.Formula)
                {
                    sheet.InsertUDF(formula, cell.IndexColumn, cell.IndexRow, InsertType.UpdateFormula);
                    cell.Formula = formula;
                }
            }

            foreach (SnapToMigrate snapToMigrate in snapsToMigrate)
            {
                var ctx = snapToMigrate.Snap.Context.CreateCopy();
                ctx.Piece = pieceToMigrate.Id;
                ctx.PieceName = pieceToMigrate.BaseName;
                ctx.PieceIdOrName = null;
                sheet.UpdateSnapContext(snapToMigrate.Snap.Id, ctx);
            }

            await Task.Delay(0);
        }

        public PWPicture GetSnapPreview(string sheetId, string snapId)
        {
            var sheet = ReportWorkbook.Sheets.First(e => e.Id == sheetId);
            return sheet.GetSnapPreview(snapId);
        }

        private bool IsOldPieceId(string piece)
        {
            return !string.IsNullOrEmpty(piece) && FormulaUtil.ParamIsId(piece);
        }

        /// <summary>
        /// The PW_ calls of a formula whose piece argument is an id written as text; a piece given
        /// by name or by a cell reference is not migrated.
        /// </summary>
        private IEnumerable<PieceCall> FindOldPieceCalls(string formula)
        {
            if (string.IsNullOrEmpty(formula))
            {
                yield break;
            }
            foreach (Match match in PWCall.Matches(formula))
            {
                var parsed = Parser.Parse(formula.Substring(match.Index));
                if (parsed.Parameters.Count <= PIECE_PARAM)
                {
                    continue;
                }
                var piece = Unquote(parsed.Parameters[PIECE_PARAM]);
                if (piece == null || !IsOldPieceId(piece))
                {
                    continue;
                }
                yield return new PieceCall
                {
                    Workspace = Unquote(parsed.Parameters[0]),
                    Project = Unquote(parsed.Parameters[1]),
                    Piece = piece,
                    PieceIndex = match.Index
                };
            }
        }

        /// <summary>
        /// The group of the old id in that project, created on first use from the server that
        /// holds the project; null when the id is still one of the project's pieces.
        /// </summary>
        private async Task<GroupToMigrateOldId> FindGroup(List<GroupToMigrateOldId> groups, IReportSheet sheet, string workspace, string project, string pieceId)
        {
            var group = groups.FirstOrDefault(g => g.PieceIdGroup == pieceId && IsProject(g, workspace, project));
            if (group == null)
            {
                DataSourceData server = await FindServer(workspace, project);
                var pieces = await server.DataSource.GetPiecesBase(server.WorkspaceId, server.ProjectId);
                if (pieces.Exists(p => p.Id == pieceId))
                {
                    return null;
                }
                group = new GroupToMigrateOldId
                {
                    PieceIdGroup = pieceId,
                    Workspace = await server.DataSource.GetWorkspace(server.WorkspaceId),
                    Project = await server.DataSource.GetProject(server.WorkspaceId, server.ProjectId),
                    ProjectPieces = pieces
                };
                groups.Add(group);
            }
            if (!group.AffectedSheets.Contains(sheet))
            {
                group.AffectedSheets.Add(sheet);
            }
            return group;
        }

        private async Task<DataSourceData> FindServer(string workspace, string project)
        {
            if (Servers == null)
            {
                Servers = await RoutingTable.StartCurrentServersAsync();
            }
            var server = Servers.FirstOrDefault(e => e.Context.IsProjectContext(workspace, project));
            if (server == null)
            {
                throw new Exception("There are polyworks instances that need to open before migration");
            }
            return server;
        }

        private static bool IsProject(GroupToMigrateOldId group, string workspace, string project)
        {
            return (workspace == group.Workspace.Id || workspace == group.Workspace.Name)
                && (project == group.Project.Id || project == group.Project.Name);
        }

        private static string Unquote(string param)
        {
            if (param.Length >= 2 && param.StartsWith("\"") && param.EndsWith("\""))
            {
                return param.Substring(1, param.Length - 2);
            }
            return null;
        }

        private static string Quoted(string value)
        {
            return "\"" + value + "\"";
        }

        /// <summary>
        /// A1 name of a cell from its zero-based row and column.
        /// </summary>
        private static string CellName(int row, int column)
        {
            string name = "";
            for (int n = column + 1; n > 0; n = (n - 1) / 26)
            {
                name = (char)('A' + (n - 1) % 26) + name;
            }
            return name + (row + 1);
        }

        private class PieceCall
        {
            public string Workspace { get; set; }
            public string Project { get; set; }
            public string Piece { get; set; }
            public int PieceIndex { get; set; }
        }
    }
}
