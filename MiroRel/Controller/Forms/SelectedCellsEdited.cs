/*
 * Event payload with range text typed or confirmed in the source box.
 */
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Controller.Forms
{
    [ExcludeFromCodeCoverage]
    public class SelectedCellsEdited
    {
        public string SelectedCells { get; set; }
    }
}
