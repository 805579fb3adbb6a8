/*
 * Grid event payload: the clicked piece row and that row's first destination cell.
 */
namespace MiroRel.Controller.Forms
{
    public class GridCellEvent
    {
        public int RowIndex { get; set; }
        public string FirstDestinationCell { get; set; }
    }
}
