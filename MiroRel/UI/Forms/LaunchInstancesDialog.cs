using MiroRel.Controller.Forms;
using System.Windows.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// Asks the user for the workspace file whose projects are to be launched.
    /// </summary>
    public class LaunchInstancesDialog : ILaunchInstancesDialog
    {
        public string SelectedFile { get; set; }

        public bool ShowDialog()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "*.pwk|*.pwk";
                dialog.CheckFileExists = true;
                dialog.Multiselect = false;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }

                this.SelectedFile = dialog.FileName;
                return true;
            }
        }
    }
}
