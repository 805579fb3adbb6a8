/*
 * Declares a disconnect dialog that takes a language model and returns a DialogResponse when
 * shown.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.UI.TaskPane;

namespace MiroRel.Controller.TaskPane
{
    public interface IDisconnectDialog
    {
        DialogResponse ShowForm();

        void SetLangModel( PolyworksTaskPanelLangModel langModel );
    }
}
