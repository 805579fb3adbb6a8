/*
 * Message box shown either for information only or with a chosen set of buttons, in which case it
 * returns the clicked DialogResponse.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.UI;

namespace MiroRel.Controller.Forms
{
    public interface IPolyMessageBox
    {
        void Show(string text, string caption);
        DialogResponse Show(string text, string caption, PolyMessageBoxButtons buttons);
    }
}
