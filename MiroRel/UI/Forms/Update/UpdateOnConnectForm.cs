/*
 * Yes/No dialog built on QuestionDialog: ShowForm shows it modally and converts the WinForms
 * result to a DialogResponse, and OnClose is raised once the window has closed.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Update;
using MiroRel.UI.Util;
using System;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.Update
{
    /// <summary>
    /// Asks, right after a connection, whether the workbook's values are refreshed: Yes or No.
    /// </summary>
    public class UpdateOnConnectForm : QuestionDialog, IUpdateOnConnectForm
    {
        public event EventHandler OnClose;

        public UpdateOnConnectForm() : base("btnYes", DialogResult.Yes, "btnNo", DialogResult.No)
        {
            this.ClientSize = new System.Drawing.Size(360, 120);
            // FormClosed fires however the window closes, so OnClose is raised after either answer
            // and after any other way of closing.
            this.FormClosed += (s, e) => OnClose?.Invoke(this, EventArgs.Empty);
        }

        public DialogResponse ShowForm()
        {
            return DialogUtil.Convert(this.ShowDialog());
        }

        public void SetLangModel(UpdateOnConnectFormLangModel langModel)
        {
            this.Text = langModel.FormTitle;
            this.lblMessage.Text = langModel.Message;
            this.btnAccept.Text = langModel.BtnYes;
            this.btnRefuse.Text = langModel.BtnNo;
        }
    }
}
