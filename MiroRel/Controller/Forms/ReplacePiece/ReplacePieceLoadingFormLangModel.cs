/*
 * Carries the localized retrieving label and cancel button text for the loading form.
 */
namespace MiroRel.Controller.Forms.ReplacePiece
{
    public class ReplacePieceLoadingFormLangModel
    {
        public string LblRetrievingInfo { get; set; }
        public string BtnCancel{ get; set; }
    }
}
