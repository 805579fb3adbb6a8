/*
 * Yes/No dialog built on QuestionDialog, shown modally by ShowForm, with its result converted to a
 * DialogResponse.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.TaskPane;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.UI.Forms;
using MiroRel.UI.Util;
using System.Windows.Forms;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Asks whether to disconnect the workbook: Yes or No.
    /// </summary>
    public class DisconnectDialog : QuestionDialog, IDisconnectDialog
    {
        /// <summary>
        /// Yes is the accepting button and No the refusing one, as SetLangModel labels them.
        /// </summary>
        public DisconnectDialog() : base("btnYes", DialogResult.Yes, "btnNo", DialogResult.No)
        {
            this.ClientSize = new System.Drawing.Size(340, 120);
        }

        public DialogResponse ShowForm()
        {
            // Blocks until the user answers or closes the dialog.
            return DialogUtil.Convert(this.ShowDialog());
        }

        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            this.Text = langModel.DisconnectTitle;
            this.lblMessage.Text = langModel.DisconnectMessage;
            this.btnAccept.Text = langModel.YesButton;
            this.btnRefuse.Text = langModel.NoButton;
        }
    }
}
