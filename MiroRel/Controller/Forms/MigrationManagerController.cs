/*
 * Coordinates two migration controllers, the current one and the legacy one, behind one entry
 * point. It decides which form to show, and it raises a single OnClose when either one finishes or
 * the current one is cancelled. Whether each migration is needed is asked once and cached in a
 * nullable flag, so later checks reuse the first answer. When both migrations are complete or not
 * needed, closing also raises the version to current through the legacy controller.
 */
using MiroRel.Controller.Forms.Migration;
using System;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{
    public class MigrationManagerController : IMigrationManagerController
    {
        public event EventHandler OnClose;
        private IMigrationLegacyController MigrationLegacy { get; set; }
        private IMigrationController Migration { get; set; }
        private bool? NeedsMigration { get; set; }
        private bool? NeedsMigrationLegacy { get; set; }

        public MigrationManagerController(IControllersFactory factory)
        {
            Migration = factory.CreateMigrationController();
            MigrationLegacy = factory.CreateMigrationLegacyController();
            Migration.OnClose += Migration_OnClose;
            Migration.OnCancel += Migration_Cancel;
            MigrationLegacy.OnClose += MigrationLegacy_OnClose;

            NeedsMigration = null;
            NeedsMigrationLegacy = null;
        }

        private void Migration_OnClose(object sender, EventArgs e)
        {
            FinishMigrationProcess();
        }

        private void MigrationLegacy_OnClose(object sender, EventArgs e)
        {
            FinishMigrationProcess();
        }

        /// <summary>
        /// Closes without the version update that FinishMigrationProcess performs.
        /// </summary>
        private void Migration_Cancel(object sender, EventArgs e)
        {
            OnClose?.Invoke(this, null);
        }

        public bool HasLargeRange()
        {
            return Migration.HasLargeRange();
        }

        public bool IsMigrationNeeded()
        {
            if (MigrationIsNeeded()) return true;
            if (MigrationLegacyIsNeeded()) return true;
            return false;
        }

        /// <summary>
        /// The current migration takes precedence. If both are needed, only its confirmation dialog
        /// is shown, and the legacy completion check then stops the version from being raised when
        /// it closes. If neither is needed, OnClose fires immediately. Always returns true.
        /// </summary>
        public async Task<bool> LaunchForm()
        {
            if (MigrationIsNeeded())
            {
                await Migration.LaunchConfirmationDialog();
            }
            else if (MigrationLegacyIsNeeded())
            {
                MigrationLegacy.LaunchForm();
            }
            else
            {
                FinishMigrationProcess();
            }
            return true;
        }

        public void UpdateToCurrentVersion()
        {
            MigrationLegacy.UpdateToCurrentVersion();
        }

        private void FinishMigrationProcess()
        {
            if (MigrationIsComplete() && MigrationLegacyIsCompleted())
            {
                MigrationLegacy.UpdateToCurrentVersion();
            }
            OnClose?.Invoke(this, null);
        }

        /// <summary>
        /// A migration that is not needed counts as completed, so the version can still be raised
        /// when only one of the two ran.
        /// </summary>
        private bool MigrationLegacyIsCompleted()
        {
            if (!MigrationLegacyIsNeeded()) return true;
            return MigrationLegacy.MigrationWasCompleted();
        }

        private bool MigrationIsComplete()
        {
            if (!MigrationIsNeeded()) return true;
            return Migration.MigrationWasCompleted();
        }

        private bool MigrationIsNeeded()
        {
            if (!NeedsMigration.HasValue)
            {
                NeedsMigration = Migration.IsMigrationNeeded();
            }
            return (bool)NeedsMigration;
        }

        private bool MigrationLegacyIsNeeded()
        {
            if (!NeedsMigrationLegacy.HasValue)
            {
                NeedsMigrationLegacy = MigrationLegacy.IsMigrationNeeded();
            }
            return (bool)NeedsMigrationLegacy;
        }
    }
}
