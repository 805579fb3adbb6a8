/*
 * File dialog that returns whether the user confirmed and exposes the chosen path.
 */
using MiroRel.Controller.Forms;

namespace MiroRel.Controller.Forms
{
    public interface ILaunchInstancesDialog
    {
        string SelectedFile { get; set; }
        bool ShowDialog();
    }
}
