/*
 * Launches instances for an update type asynchronously and returns whether it succeeded; the
 * cancellation token is optional.
 */
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Controller.Forms
{
    public interface ILaunchInstancesController
    {
        Task<bool> LaunchInstances(UpdateType t, CancellationToken token = default(CancellationToken));
    }
}
