using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// State of the new-sheet-per-piece dialog: the source sheet choices and the pieces to report.
    /// Both data parts start as empty objects, never null.
    /// </summary>
    public class ReportMultiPiecesSheetsData
    {
        public NewPiecesData DestinationData { get; set; }
        public ChoicesData ChoicesData { get; set; }

        /// <summary>
        /// One formula per sheet that holds data of another project than the connected one.
        /// </summary>
        public List<IFormula> DifferentProjectData { get; set; }

        public ReportMultiPiecesSheetsData()
        {
            DestinationData = new NewPiecesData();
            ChoicesData = new ChoicesData();
            DifferentProjectData = new List<IFormula>();
        }

        /// <summary>
        /// Warnings for the chosen source sheet; none when no sheet is chosen.
        /// </summary>
        public ReportMultiPiecesWarnings GetCurrentWarnings()
        {
            var warnings = new ReportMultiPiecesWarnings();
            int index = ChoicesData.SelectedIndex;
            if (index < 0 || index >= ChoicesData.Items.Count)
            {
                return warnings;
            }

            PiecesPerSheet choice = ChoicesData.Items[index];
            warnings.EmptySheetWarning = choice.IsEmptySheet;
            warnings.MultiplePiecesInSheetWarning = choice.Pieces.Count > 1;
            warnings.DifferentProjectWarning = DifferentProjectData.Any(e => e.ReportSheetId == choice.Sheet.Id);
            warnings.RenamedSheetsWarnings = DestinationData.RenamedPieces;
            warnings.HiddenSheetWarning = !choice.Sheet.IsVisible();
            return warnings;
        }
    }

    /// <summary>
    /// Empty sheet, many pieces and other project block the report; renamed and hidden sheets only
    /// warn.
    /// </summary>
    public class ReportMultiPiecesWarnings
    {
        public bool EmptySheetWarning { get; set; }
        public bool MultiplePiecesInSheetWarning { get; set; }
        public bool DifferentProjectWarning { get; set; }
        public bool RenamedSheetsWarnings { get; set; }
        public bool HiddenSheetWarning { get; set; }
    }
}
