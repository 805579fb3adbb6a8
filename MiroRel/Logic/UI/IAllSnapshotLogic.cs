/*
 * Inserts a new image for a PWSnap asynchronously.
 */
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI
{
    public interface IAllSnapshotLogic
    {
        Task InserNewImageASync(PWSnap tempPW);
    }
}
