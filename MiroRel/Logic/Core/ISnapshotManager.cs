/*
 * Manages the snapshot pictures on one report sheet through a settable data source and
 * ReportSheet. It resolves PWSnap entries from Interop picture selections, finds a Picture by id,
 * and inserts new or duplicated snapshots with their Image. It also updates, re-identifies,
 * removes or marks snapshots as not found, and links snapshot data to pictures. Many members match
 * the snapshot members of IReportSheet.
 */
using PWInspector.Common.Models;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using _excel = Microsoft.Office.Interop.Excel;

namespace MiroRel.Logic.Core
{
    public interface ISnapshotManager
    {
        IPolyworksDataSource DataSource { get; set; }
        IReportSheet ReportSheet { get; set; }

        //Snapshot management methods
        void AssociateSnaps(List<PWSnap> listSnap);

        void CleanErased();

        /// <summary>
        /// Returns the Interop Picture matching an id string.
        /// </summary>
        _excel.Picture FindImageInSheet(string id);

        Task<Image> GetOnlyImage(PWSnap localPWSnap);

        List<PWSnap> GetSnaps(_excel.DrawingObjects selection);

        List<PWSnap> GetSnaps(_excel.Picture selection);

        List<PWSnap> GetSnaps(_excel.Pictures selection);

        /// <summary>
        /// Asynchronous, and takes the original snapshot that the new one duplicates.
        /// </summary>
        Task InsertDuplicatedSnapshot(PWSnap original, Image image);

        void InsertSnapshot(PWSnap tempPW, Image image);

        /// <summary>
        /// Asynchronous update of a snapshot; UpdateClonedSnap below is its synchronous counterpart
        /// for cloned snapshots.
        /// </summary>
        Task Update(PWSnap localPWSnap);

        void UpdateClonedSnap(PWSnap localPWSnap);

        SnapData GetSnapData(string snap);

        void RemoveSnap(string id);

        void UpdateSnap(string id, PWSnap snap);

        /// <summary>
        /// Associates a PWSnap with an Interop Picture.
        /// </summary>
        void AddSnapData(PWSnap snap, _excel.Picture pic);

        void UpdateSnapContext(string idSnap, Context ctx);

        /// <summary>
        /// Works on a single snapshot, whereas IReportSheet.ChangeSnapsIds takes no arguments.
        /// </summary>
        void ChangeSnapId(PWSnap snap);

        void PlaceNotFoundImageInSnap(string snapId, PWSnap pwsnap);
    }
}
