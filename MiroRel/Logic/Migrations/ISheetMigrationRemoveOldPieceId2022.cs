/*
 * Per-sheet piece id migration. For one sheet it decides whether to migrate and computes its
 * groups, then migrates the given cells and snapshots to a piece within a project context.
 * Snapshot previews are looked up by sheet and snap id.
 */
using ExcelDna.Integration;
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;

namespace MiroRel.Logic.Migrations
{

    public interface ISheetMigrationRemoveOldPieceId2022
    {
        bool ShouldMigrate(IReportSheet sheet);

        Task<List<GroupToMigrateOldId>> CalcGroupsToMigrate(IReportSheet sheet);

        /// <summary>
        /// Takes the cells and snapshots to migrate explicitly, plus the project context and the
        /// target piece; the token is optional.
        /// </summary>
        Task Migrate(IReportSheet sheet, IEnumerable<ReportCell> cellsToMigrate, IEnumerable<SnapToMigrate> snapsToMigrate,
             PWInspector.Common.Models.Context projectCtx, PieceBase pieceToMigrate, CancellationToken token = default);

        PWPicture GetSnapPreview(string sheetId, string snapId);
    }
}
