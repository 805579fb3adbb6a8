using MiroRel.Controller.Forms;
using MiroRel.UI.Util;
using System.Windows.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// The add-in's message box: the WinForms one, with its buttons and answer given through
    /// DialogUtil.
    /// </summary>
    public class PolyMessageBox : IPolyMessageBox
    {
        public void Show(string text, string caption)
        {
            MessageBox.Show(text, caption);
        }

        /// <summary>
        /// With isError the box shows the error icon.
        /// </summary>
        public void Show(string text, string caption, bool isError)
        {
            MessageBox.Show(text, caption, MessageBoxButtons.OK, isError ? MessageBoxIcon.Error : MessageBoxIcon.None);
        }

        public DialogResponse Show(string text, string caption, PolyMessageBoxButtons buttons)
        {
            return DialogUtil.Convert(MessageBox.Show(text, caption, DialogUtil.Convert(buttons)));
        }
    }
}
