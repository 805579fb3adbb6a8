/*
 * Declares a dialog whose single method shows an OK dialog and returns a boolean.
 */
namespace MiroRel.Controller.Forms.Update
{
    public interface IPolyDialog
    {
        bool ShowOkDialog();
    }
}
