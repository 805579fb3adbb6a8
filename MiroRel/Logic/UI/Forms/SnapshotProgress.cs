namespace MiroRel.Logic.UI.Forms
{
    /// <summary>
    /// Progress of the snapshots copied for one sheet: the snapshot just processed and how many
    /// there are in all.
    /// </summary>
    public class SnapshotProgress
    {
        public int Current { get; set; }

        public int Total { get; set; }
    }
}
