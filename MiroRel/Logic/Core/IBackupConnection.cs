/*
 * Backs up synchronously and restores asynchronously, with the restore reporting a RestoreStatus.
 */
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface IBackupConnection
    {
        void Backup();
        Task<RestoreStatus> Restore(bool skipNextUpdateOnPieceRestore = false);
    }
}
