/*
 * Holds the display texts of the new-sheet-per-piece dialog. GetLangModel fills every property
 * except WarningNameModified from the language resources, and OnOpen passes the model to the form
 * through SetLangModel before the form is shown. Properties shared with the sibling dialogs take
 * the same resource texts as there.
 */
namespace MiroRel.Controller.Forms
{
    /// <summary>
    /// Texts of the new-sheet-per-piece dialog.
    /// </summary>
    public class MultiPieceSheetLangModel
    {
        public string FormTitle { get; set; }
        public string LblSourceSheet { get; set; }
        public string LblNewSheets { get; set; }
        public string BtnAddSheets { get; set; }
        public string BtnCancel { get; set; }
        public string BtnClose { get; set; }
        public string PiecesToReport { get; set; }
        public string NewSheetNames { get; set; }
        public string CreationDate { get; set; }
        public string ColumnStatus { get; set; }
        public string WarningNameModified { get; set; }
        public string WarningNoData { get; set; }
        public string WarningManyPieces { get; set; }
        public string WarningNotConnectedProject { get; set; }
        public string DescriptionNoPieces { get; set; }
        public string ErrorTooltip { get; set; }
        public string WarningOutOfRange { get; set; }
        public string SelectedHiddenSheet { get; set; }
    }
}
