using MiroRel.Logic.Core;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    /// <summary>
    /// Removes the piece ids written before 2022 from a report: the workbook's formulas and
    /// snapshots are grouped by old id and project, and each group is given the piece the user
    /// chose, sheet by sheet.
    /// </summary>
    public class MigrationRemoveOldPieceId2022 : LogicBase, IMigrationRemoveOldPieceId2022
    {
        /// <summary>
        /// Cells in a sheet's used range above which the migration is slow.
        /// </summary>
        private const int LARGE_RANGE = 100000;

        private ISheetMigrationRemoveOldPieceId2022 SheetMigration { get; set; }

        /// <summary>
        /// Reports written from this version on no longer carry old piece ids.
        /// </summary>
        private RLVersion VersionAfterMigration { get; set; }

        public MigrationRemoveOldPieceId2022(IReportWorkbook book) : base(book)
        {
            SheetMigration = new SheetMigrationRemoveOldPieceId2022(book);
            VersionAfterMigration = new RLVersion { Year = 22, Major = 0 };
        }

        /// <summary>
        /// Only reports older than 2022 that name a piece by id in a formula or snapshot.
        /// </summary>
        public bool NeedsMigration()
        {
            RLVersion version = ReportWorkbook.ReportVersion;
            if (version == null || version.Compare(VersionAfterMigration) >= 0)
            {
                return false;
            }
            return ReportWorkbook.Sheets.Any(e => SheetMigration.ShouldMigrate(e));
        }

        /// <summary>
        /// The groups of every sheet, one per old id and project: a group found in several sheets
        /// holds the cells, snapshots and sheets of all of them.
        /// </summary>
        public async Task<List<GroupToMigrateOldId>> CalcGroupsToMigrate()
        {
            var groups = new List<GroupToMigrateOldId>();
            foreach (IReportSheet sheet in ReportWorkbook.Sheets.Where(e => SheetMigration.ShouldMigrate(e)))
            {
                foreach (GroupToMigrateOldId sheetGroup in await SheetMigration.CalcGroupsToMigrate(sheet))
                {
                    var group = groups.FirstOrDefault(g => g.PieceIdGroup == sheetGroup.PieceIdGroup
                        && g.Workspace.Id == sheetGroup.Workspace.Id && g.Project.Id == sheetGroup.Project.Id);
                    if (group == null)
                    {
                        groups.Add(sheetGroup);
                        continue;
                    }
                    group.FirstMatch ??= sheetGroup.FirstMatch;
                    group.CellsToMigrate.AddRange(sheetGroup.CellsToMigrate);
                    group.SnapsToMigrate.AddRange(sheetGroup.SnapsToMigrate);
                    group.AffectedSheets.AddRange(sheetGroup.AffectedSheets.Except(group.AffectedSheets));
                }
            }
            return groups;
        }

        public void UpdateVersion()
        {
            ReportWorkbook.ReportVersion = ObmeVo.GetAddinVersion();
        }

        public async Task Migrate(GroupToMigrateOldId migrate, LanroVel.Inspector.PieceBase pieceToMigrate, CancellationToken token = default)
        {
            if (pieceToMigrate == null)
            {
                throw new System.ArgumentNullException(nameof(pieceToMigrate));
            }
            var projectCtx = new PWInspector.Common.Models.Context
            {
                Workspace = migrate.Workspace.Id,
                WorkspaceName = migrate.Workspace.Name,
                Project = migrate.Project.Id,
                ProjectName = migrate.Project.Name
            };
            foreach (IReportSheet sheet in migrate.AffectedSheets)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                await SheetMigration.Migrate(sheet,
                    migrate.CellsToMigrate.Where(e => e.SheetId == sheet.Id),
                    migrate.SnapsToMigrate.Where(e => e.SheetId == sheet.Id),
                    projectCtx, pieceToMigrate, token);
            }
        }

        public PWPicture GetSnapPreview(string sheetId, string snapId)
        {
            return SheetMigration.GetSnapPreview(sheetId, snapId);
        }

        public bool HasLargeRange()
        {
            return ReportWorkbook.Sheets.Any(e => e.GetUsedRangeCount() > LARGE_RANGE);
        }
    }
}
