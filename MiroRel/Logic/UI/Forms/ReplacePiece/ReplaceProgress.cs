/*
 * Tracks how far a replace run has got across sheets and through the report objects of the current
 * sheet, and turns these counters into an overall percentage.
 */
namespace MiroRel.Logic.UI.Forms.ReplacePiece {
    public class ReplaceProgress {
        public int TotalSheets  { get; set; }
        public int IndexProcessedSheet { get; set; }
        public int TotalReportObjectsSheet { get; set; }
        public int ReportObjectsProcessed { get; set; }
        public string SheetId { get; set; }
        public ReplaceProgress() {
            Init(0);
        }
        public ReplaceProgress(int totalSheets) {
            Init(totalSheets);
        }
        private void Init(int totalsheets) {
            TotalSheets = totalsheets;
            IndexProcessedSheet = 0;
            TotalReportObjectsSheet = 0;
            ReportObjectsProcessed = 0;
        }
        /// <summary>
        /// The cast truncates toward zero, so a progress of 0.375 gives 37.
        /// </summary>
        public int CalcProgressPercent() => (int)(100 * CalcProgress());
        /// <summary>
        /// Returns a separate snapshot, so later updates to this instance's counters leave the copy
        /// unchanged.
        /// </summary>
        public ReplaceProgress Copy() {
            return new ReplaceProgress() {
                TotalReportObjectsSheet = TotalReportObjectsSheet,
                ReportObjectsProcessed = ReportObjectsProcessed,
                TotalSheets = TotalSheets,
                IndexProcessedSheet = IndexProcessedSheet,
                SheetId = SheetId
            };
        }
        private double CalcProgress() {
            // Once the index reaches the total, the result is 1 whatever the object counters hold.
            // This also covers zero sheets with index zero.
            if (TotalSheets == IndexProcessedSheet) {
                return 1;
            }
            double weightSheet = TotalSheets > 0 ? 1.0 /TotalSheets : 0;
            double percentReportObject = TotalReportObjectsSheet > 0 ? ReportObjectsProcessed * 1.0 / TotalReportObjectsSheet : 0d;
            double weightPercentReport = weightSheet * percentReportObject;
            // Each finished sheet adds 1/TotalSheets, and the current sheet adds that weight times
            // its object fraction. For example, 4 sheets, index 1 and 5 of 10 objects give 0.25 +
            // 0.125 = 0.375.
            return weightSheet * IndexProcessedSheet + weightPercentReport;
        }
    }
}
