/*
 * Updates one PWSnap asynchronously.
 */
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface ISnapshotUpdater
    {
        Task Update(PWSnap update);
    }
}
