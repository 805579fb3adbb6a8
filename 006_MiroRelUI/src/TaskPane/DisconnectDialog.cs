using MiroRel.Controller.Forms;
using MiroRel.Controller.TaskPane;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.UI.Util;
using System.Windows.Forms;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// Asks whether to disconnect the workbook: Yes or No.
    /// </summary>
    public class DisconnectDialog : Form, IDisconnectDialog
    {
        private Label lblMessage;
        private Button btnYes;
        private Button btnNo;

        public DisconnectDialog()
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
            this.ClientSize = new System.Drawing.Size(340, 120);
        }

        public DialogResponse ShowForm()
        {
            return DialogUtil.Convert(this.ShowDialog());
        }

        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            this.Text = langModel.DisconnectTitle;
            this.lblMessage.Text = langModel.DisconnectMessage;
            this.btnYes.Text = langModel.YesButton;
            this.btnNo.Text = langModel.NoButton;
        }
    }
}
