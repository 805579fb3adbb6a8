/*
 * Declares the steps around an update: finding the data to update for an update type, checking
 * that projects were found, reading save status and saving unsaved projects.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MiroRel.Logic.Core;

namespace MiroRel.Logic.UI.Forms.Update
{
    public interface IUpdateProcessLogic
    {
        bool OutOfRangeInList { get; set; }

        /// <summary>
        /// Returns a list of UpdateData, the same type that Start on IUpdateFormLogic accepts.
        /// </summary>
        Task<List<UpdateData>> FindDataToUpdate(UpdateType t, CancellationToken token = default);

        IReportWorkbook WorkBook { get; set; }

        bool IsCurrentPieceUpdate(List<UpdateData> data);

        bool LaunchReviewerIsNeeded();

        /// <summary>
        /// Yields a list of save statuses for the given data, and its token is optional.
        /// </summary>
        Task<List<SaveVerificationStatus>> GetSaveStatus(List<UpdateData> dataToUpdate, CancellationToken token = default);

        Task<ProjectsToUpdate> ValidateProjectsWereFound(UpdateType t);

        /// <summary>
        /// With skipWorkbookNotification true, the workbook is not told of the save.
        /// </summary>
        Task SaveProjects(List<UpdateData> unsavedProjects, bool skipWorkbookNotification = false, CancellationToken token = default);
    }
}
