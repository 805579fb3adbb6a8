using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using PWInspector.Common.Models;

namespace MiroRel.Polyworks
{
    /// <summary>
    /// Reads what a sheet's snapshot shows (its image, the names and ids of its report item or
    /// control view snapshot) from the piece its context names, through the workbook's data
    /// source. A control view's snapshot is the one its context names, else the view's first.
    /// </summary>
    public class DataSourceSnapUtil
    {
        private IReportWorkbook Workbook { get; set; }

        private IPolyworksDataSource DataSource => Workbook.DataSource;

        public DataSourceSnapUtil(IReportWorkbook workbook)
        {
            Workbook = workbook;
        }

        public async Task<Image> GetImageAsync(PWSnap pwsnap)
        {
            Context c = pwsnap.Context;
            if (pwsnap.RI)
            {
                return await DataSource.GetReportItemSnapshotImage(c.Workspace, c.Project, c.Piece, c.ReportItemSnapshot);
            }
            ReportItemSnapshot snapshot = await GetCVSnapshot(pwsnap);
            return await DataSource.GetControlViewSnapshotImage(c.Workspace, c.Project, c.Piece, c.ControlView, snapshot.Id);
        }

        public async Task<string> GetSnapshotName(PWSnap pwsnap)
        {
            Context c = pwsnap.Context;
            return First(await DataSource.GetReportItemSnapshots(c.Workspace, c.Project, c.Piece, QueryFilters.ByIdOrName(c.ReportItemSnapshot))).Name;
        }

        /// <summary>
        /// A report item snapshot is found by its name, a control view snapshot in the view the
        /// context names.
        /// </summary>
        public async Task<string> GetSnapshotId(PWSnap pwsnap)
        {
            Context c = pwsnap.Context;
            if (pwsnap.RI)
            {
                return First(await DataSource.GetReportItemSnapshots(c.Workspace, c.Project, c.Piece, QueryFilters.ByName(c.ReportItemSnapshotName))).Id;
            }
            return (await GetCVSnapshot(pwsnap)).Id;
        }

        public async Task<string> GetCVName(PWSnap pwsnap)
        {
            Context c = pwsnap.Context;
            return (await DataSource.GetControlView(c.Workspace, c.Project, c.Piece, c.ControlView)).Name;
        }

        /// <summary>
        /// Gives what Context.ControlViewSnapshot holds: the id by which the snapshot's image is read.
        /// </summary>
        public async Task<string> GetCVSnapshotId(PWSnap pwsnap)
        {
            return (await GetCVSnapshot(pwsnap)).Id;
        }

        public async Task<string> GetControlViewId(PWSnap pwsnap, string originalCv)
        {
            Context c = pwsnap.Context;
            return First(await DataSource.GetControlViews(c.Workspace, c.Project, c.Piece, QueryFilters.ByName(originalCv))).Id;
        }

        private async Task<ReportItemSnapshot> GetCVSnapshot(PWSnap pwsnap)
        {
            Context c = pwsnap.Context;
            List<ReportItemSnapshot> snapshots = await DataSource.GetControlViewSnapshots(c.Workspace, c.Project, c.Piece, c.ControlView);
            return snapshots.FirstOrDefault(s => s.Id == c.ControlViewSnapshot) ?? First(snapshots);
        }

        private static T First<T>(List<T> found)
        {
            if (found.Count == 0)
            {
                throw new NotFoundException();
            }
            return found[0];
        }
    }
}
