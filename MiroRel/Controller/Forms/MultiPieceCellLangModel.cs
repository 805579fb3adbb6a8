/*
 * Holds the localized texts for the multi-piece form: title, labels, button captions, column
 * headers, tooltips and warnings. The controller fills all of these properties from the language
 * resources and passes the object to the form in one call. It also copies the valid-range and
 * valid-cells warnings into its own fields for its validation tooltips.
 */
namespace MiroRel.Controller.Forms
{
    public class MultiPieceCellLangModel
    {
        public string FormTitle { get; set; }
        public string LblSourceCells { get; set; }
        public string LblDestinationCells { get; set; }
        public string BtnAddCells { get; set; }
        public string BtnCancel { get; set; }
        public string BtnClose { get; set; }
        public string AvailablePieces { get; set; }
        public string DestinationCell { get; set; }
        public string CreationDate { get; set; }
        public string ColumnStatus { get; set; }
        public string LblOrientation { get; set; }
        public string BtnToTheRight { get; set; }
        public string BtnBelow { get; set; }
        public string TooltipMsgDirectionByColumn { get; set; }
        public string TooltipMsgDirectionByRow { get; set; }
        public string TooltipMsgResourceCells { get; set; }
        public string LblWarningManyPieces { get; set; }
        public string LblWarningEmptyCells { get; set; }
        public string WarningValidRange { get; set; }
        public string WarningValidCells { get; set; }
        public string WarningOutOfRange { get; set; }
    }
}
