namespace MiroRel.UI.Forms.Update
{
    using MiroRel.Controller.Forms;
    using MiroRel.Controller.Forms.Update;
    using MiroRel.Resources.Language;

    /// <summary>
    /// Asks, before an update, to go on with saving the projects that have unsaved changes.
    /// </summary>
    public class PolyDialogManager : IPolyDialog
    {
        /// <summary>
        /// True only when the user answers OK.
        /// </summary>
        public bool ShowOkDialog()
        {
            PolyMessageBox messageBox = new PolyMessageBox();
            return messageBox.Show(language.RL0124, language.RL0003, PolyMessageBoxButtons.OKCancel) == DialogResponse.OK;
        }
    }
}
