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
    public class UpdateOnConnectForm : Form, IUpdateOnConnectForm
    {
        private Label lblMessage;
        private Button btnYes;
        private Button btnNo;

        public event EventHandler OnClose;

        public UpdateOnConnectForm()
        {
            this.lblMessage = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            this.btnYes = new Button { DialogResult = DialogResult.Yes, Name = "btnYes" };
            this.btnNo = new Button { DialogResult = DialogResult.No, Name = "btnNo" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(this.btnNo);
            buttons.Controls.Add(this.btnYes);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(buttons);
            this.AcceptButton = this.btnYes;
            this.CancelButton = this.btnNo;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(360, 120);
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
            this.btnYes.Text = langModel.BtnYes;
            this.btnNo.Text = langModel.BtnNo;
        }
    }
}
