/*
 * Grid edit payload: piece row index and the typed destination cell.
 */
namespace MiroRel.Controller.Forms
{
    public class UpdateDestinationCellEvent
    {
        public int IndexPiece { get; set; }

        public string DestinationCellNewValue { get; set; }

    }
}
