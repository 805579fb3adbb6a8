/*
 * One migration step: a needs-migration check, a cancellable asynchronous migration, and the
 * RLVersion reached afterwards.
 */
using MiroRel.Logic.Core;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Migrations
{
    public interface IMigration
    {
        bool NeedsMigration();
        Task MigrateAsync(CancellationToken token = default);
        RLVersion VersionAfterMigration
        {
            get;
        }
    }
}
