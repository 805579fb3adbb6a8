/*
 * Finds the data to update for an UpdateType, asynchronously and cancellably, and checks whether
 * the projects involved were found. OutOfRangeInList is a settable flag kept on the finder.
 */
using MiroRel.Logic.Core;
using MiroRel.Logic.UI;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface IUpdateDataFinder
    {
        bool OutOfRangeInList { get; set; }

        Task<List<UpdateData>> FindDataToUpdate(UpdateType updateType, CancellationToken token = default);

        Task<ProjectsToUpdate> ValidateProjectsWereFound(UpdateType updateType);
    }
}
