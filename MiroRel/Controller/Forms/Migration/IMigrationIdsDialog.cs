/*
 * Declares a dialog that receives a language model. One method shows it with an optional message
 * and another shows it and returns a DialogResponse.
 */
using MiroRel.Controller.Forms;

namespace MiroRel.Controller.Forms.Migration
{
    public interface IMigrationIdsDialog
    {
        void SetLangModel(MigrationIdsDialogLangModel langModel);

        void ShowDialog(string msg = null);

        DialogResponse ShowDialogResponse();
    }
}
