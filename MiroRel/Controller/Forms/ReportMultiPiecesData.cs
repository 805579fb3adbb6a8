/*
 * Form model joining the source selection state and the piece rows; the constructor creates both
 * parts non-null.
 */
namespace MiroRel.Controller.Forms
{
    public class ReportMultiPiecesData
    {
        public SourceInfoData SourceInfoData { get; set; }
        public NewPiecesData NewPiecesData { get; set; }

        public ReportMultiPiecesData()
        {
            this.SourceInfoData = new SourceInfoData();
            this.NewPiecesData = new NewPiecesData();
        }
    }
}
