/*
 * Holds the localized texts the controller fills in for the replace form: title, list labels,
 * progress label, three buttons and the out-of-range warning.
 */
namespace MiroRel.Controller.Forms.ReplacePiece
{
    public class ReplacePieceFormLangModel
    {
        public string FormTitle { get; set; }

        public string LblPieceToReplace { get; set; }

        public string LblPieceToReport { get; set; }

        public string LblReplacing { get; set; }

        public string BtnReplace { get; set; }

        public string BtnClose { get; set; }

        public string BtnCancel { get; set; }

        public string WarningOutOfRange { get; set; }
    }
}
