/*
 * Drives report migration. It exposes progress and completion state, checks whether migration or
 * instance launching is needed, and runs a cancellable asynchronous migration. Progress and finish
 * events are raised, and a flag can be set to skip migration.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic
{
    public interface IMigrationProcess
    {
        // migration process
        bool IsInProgress { get; }
        bool MigrationDone { get; }

        // Actions
        Task MigrateAsync(CancellationToken token = default);
        
        bool NeedsMigration();
        bool ShouldLaunchInstances();
        /// <summary>
        /// Synchronous, and separate from MigrateAsync.
        /// </summary>
        void UpdateToCurrentVersion();

        event EventHandler OnFinish;
        event EventHandler<ProgressMigration> OnProgress;

        void SetSkipMigrationFlag(bool flag);
    }
}
