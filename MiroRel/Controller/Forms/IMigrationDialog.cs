/*
 * Migration message dialog: it can show a plain message or return the user's DialogResponse, with
 * custom OK text.
 */
using MiroRel.Logic.Core;

namespace MiroRel.Controller.Forms
{
    public interface IMigrationDialog
    {
        void ShowDialog(string msg = null);
        void SetLangModel(MigrationDialogLangModel langModel);
        DialogResponse ShowDialogResponse(string msg, string btnOkTxt);
    }
}
