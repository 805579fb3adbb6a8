/*
 * Confirmation dialog that answers a ConfirmDialogModel either as a bool or as one of four
 * DialogResponse values.
 */
using MiroRel.Controller.Forms;

namespace MiroRel.Controller.Forms
{
    public enum DialogResponse
    {
        OK,
        Cancel,
        NO,
        YES
    }

    public interface IConfirmDialog
    {
        bool GetConfirmResponse(ConfirmDialogModel model);
        DialogResponse GetResponse(ConfirmDialogModel model);
    }
}
