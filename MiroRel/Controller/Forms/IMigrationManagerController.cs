/*
 * Migration controller whose form opens asynchronously; it can also report whether a large range
 * is involved.
 */
using MiroRel.Logic.Core;
using MiroRel.Logic.IO;
using System;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{
    public interface IMigrationManagerController
    {
        event EventHandler OnClose;
        bool IsMigrationNeeded();
        Task<bool> LaunchForm();
        void UpdateToCurrentVersion();
        bool HasLargeRange();
    }
}
