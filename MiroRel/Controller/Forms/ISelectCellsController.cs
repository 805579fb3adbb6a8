/*
 * Controller for the select-cells window: it opens over a native parent, exposes the selected
 * cells as text and raises OnOk and OnClosed.
 */
using MiroRel.Controller.Forms;
using System;

namespace MiroRel.Controller.Forms
{
    public interface ISelectCellsController
    {
        event EventHandler OnClosed;
        event EventHandler OnOk;
        string SelCells { get; set; }
        void OnOpenEvents();
        void Open(IExcelNativeWindow parent);
        void Destroy();
    }
}
