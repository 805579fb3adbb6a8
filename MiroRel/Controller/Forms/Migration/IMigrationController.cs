/*
 * Declares a migration controller contract with close and cancel events, queries on migration
 * state, an awaitable confirmation dialog and a version update step.
 */
using System;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms.Migration
{
    public interface IMigrationController
    {
        event EventHandler OnClose;

        event EventHandler OnCancel;

        bool IsMigrationNeeded();

        Task LaunchConfirmationDialog();

        bool MigrationWasCompleted();

        void UpdateVersion();

        bool HasLargeRange();

    }
}
