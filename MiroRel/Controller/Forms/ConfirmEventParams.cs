/*
 * Event payload carrying the source range text when the user confirms.
 */
namespace MiroRel.Controller.Forms
{
    public class ConfirmEventParams
    {
        public string SelectedCells { get; set; }
    }
}
