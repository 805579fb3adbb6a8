/*
 * Implements ICustomDialog with a standard SaveFileDialog for saving exports and with
 * PolyMessageBox for questions and notices. The save dialog builds its filter list from the values
 * of a format dictionary and maps the user's chosen filter back to that dictionary's key by
 * position.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.Util;
using MiroRel.UI.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace MiroRel.UI.UI.Forms
{
    public class CustomDialog : ICustomDialog
    {

        public SaveDialogResult ShowExcelSaveWindow(string name, Dictionary<object, string> formats, int extIndex)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Each dictionary value must be a complete description|pattern pair so the joined
            // string forms a valid filter.
            saveFileDialog.Filter = string.Join("|", formats.Select(x => x.Value).ToArray());

            if (!string.IsNullOrEmpty(name))
            {
                saveFileDialog.FileName = name;
            }

            saveFileDialog.CreatePrompt = false;
            saveFileDialog.AddExtension = true;
            // FilterIndex is 1-based, so a 0-based extIndex of 0 preselects the first format.
            saveFileDialog.FilterIndex = extIndex + 1;

            SaveDialogResult result = new SaveDialogResult();

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                result.Result = DialogResponse.YES;
                // Maps back by position: choosing the second filter gives FilterIndex 2 and
                // ElementAt(1).Key; this relies on the dictionary enumerating in the same order as
                // when the filter was built.
                result.Format = formats.ElementAt(saveFileDialog.FilterIndex - 1).Key;
                result.File = saveFileDialog.FileName;
            }
            else
            {
                // Any result other than OK, including closing the window, is reported as Cancel.
                result.Result = DialogResponse.Cancel;
            }

            return result;
        }


        public DialogResponse ShowMessageBoxCancel(string message, string caption)
        {
            return ShowMessageBox(message, caption, PolyMessageBoxButtons.YesNoCancel);
        }

        public DialogResponse ShowMessageBox(string message, string caption)
        {
            return ShowMessageBox(message, caption, PolyMessageBoxButtons.YesNo);
        }

        public void ShowMessageBox_Custom(string message, string caption)
        {
            PolyMessageBox polyMessageBox = new PolyMessageBox();
            polyMessageBox.Show(message, caption);
        }

        private DialogResponse ShowMessageBox(string message, string caption, PolyMessageBoxButtons buttons)
        {
            PolyMessageBox polyMessageBox = new PolyMessageBox();
            return polyMessageBox.Show(message, caption, buttons);
        }

    }
}
