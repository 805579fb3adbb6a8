/*
 * Migrates old piece ids in groups: it checks the need, computes groups asynchronously, migrates
 * each group to a chosen piece, and updates the version. It also provides snapshot previews and a
 * large-range check.
 */
using MiroRel.Logic.Core;
using MiroRel.Logic.Undo;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    public interface IMigrationRemoveOldPieceId2022
    {
        bool NeedsMigration();
        Task<List<GroupToMigrateOldId>> CalcGroupsToMigrate();
        void UpdateVersion();
        Task Migrate(GroupToMigrateOldId migrate, LanroVel.Inspector.PieceBase pieceToMigrate, CancellationToken token = default);
        PWPicture GetSnapPreview(string sheetId, string snapId);

        bool HasLargeRange();

    }
}
