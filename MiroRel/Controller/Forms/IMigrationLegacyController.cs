/*
 * Legacy migration controller: it checks whether migration is needed, opens its form, updates to
 * the current version, reports completion and raises OnClose.
 */
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;
using MiroRel.Logic.IO;
using System;

namespace MiroRel.Controller.Forms
{
    public interface IMigrationLegacyController
    {
        event EventHandler OnClose;

        bool IsMigrationNeeded();
        bool LaunchForm();
        void UpdateToCurrentVersion();
        bool MigrationWasCompleted();
    }
}
