/*
 * Pairs one piece's destination cell, the top-left of its range, with the full destination range
 * as sheet range text; the parameterless constructor starts the range as "()".
 */
namespace MiroRel.Controller.Forms
{
    public class DestinationData
    {
        public string DestinationCell { get; set; }
        public string DestinationRange { get; set; }

        public DestinationData()
        {
            DestinationRange = "()";
        }

        public DestinationData(string DestinationCell, string DestinationRange)
        {
            this.DestinationCell = DestinationCell;
            this.DestinationRange = DestinationRange;
        }
    }
}
