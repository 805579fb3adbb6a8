/*
 * Finds report objects that are unknown, either across the full scope or narrowed to the selected
 * cells, the selected sheet or the selected snapshots. Every search is asynchronous and
 * cancellable. Launch opens a workspace path together with the list of objects to find.
 * Availability checks and path searches return booleans and string lists.
 */
using PWInspector.Common.Models;
using MiroRel.Logic.IO;
using MiroRel.Util;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface ILauncher
    {
        /// <summary>
        /// File access goes through a settable IFileService, so it can be swapped out.
        /// </summary>
        IFileService File { get; set; }

        Task<List<IReportObject>> GetUnknownObjects(CancellationToken token = default);
        Task<List<IReportObject>> GetUnknownObjectsFromSelectedCells(CancellationToken token = default);
        Task<List<IReportObject>> GetUnknownObjectsFromSelectedSheet(CancellationToken token = default);
        Task<List<IReportObject>> GetUnknownObjectsFromSelectedSnaps(CancellationToken token = default);

        bool IsMetrologySuiteAvailable();
        bool IsSDKActivationAvailable();
        Task Launch(string workspacePath, List<IReportObject> objectsToFind, CancellationToken token = default);
        List<string> SearchPwkInXml();
        /// <summary>
        /// Searches from the given spreadsheet location; the parameterless overload below takes no
        /// location.
        /// </summary>
        List<string> SearchPwkUserData(string xlsCurrentLocation);
        List<string> SearchPwkUserData();
    }
}
