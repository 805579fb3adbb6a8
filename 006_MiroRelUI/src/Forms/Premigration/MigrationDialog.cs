using MiroRel.Controller.Forms;
using MiroRel.UI.Util;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.Premigration
{
    /// <summary>
    /// Modal message of the legacy migration: its outcome with OK only, or a question whose OK
    /// button names the action about to run, with Cancel beside it.
    /// </summary>
    public class MigrationDialog : Form, IMigrationDialog
    {
        private MigrationDialogLangModel LangModel { get; set; }

        public MigrationDialog()
        {
            InitializeComponent();
            LangModel = new MigrationDialogLangModel();
        }

        public void SetLangModel(MigrationDialogLangModel langModel)
        {
            LangModel = langModel;
            this.Text = langModel.FormTitle;
        }

        public void ShowDialog(string msg = null)
        {
            this.lblMessage.Text = msg ?? LangModel.DefaultMessage;
            this.btnOk.Text = "OK";
            this.btnCancel.Visible = false;
            base.ShowDialog();
        }

        public DialogResponse ShowDialogResponse(string msg, string btnOkTxt)
        {
            this.lblMessage.Text = msg ?? LangModel.DefaultMessage;
            this.btnOk.Text = btnOkTxt;
            this.btnCancel.Text = Resources.Language.language.RL0011;
            this.btnCancel.Visible = true;
            return DialogUtil.Convert(base.ShowDialog());
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(16, 16);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(368, 72);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(184, 96);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(96, 26);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(288, 96);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 26);
            // 
            // MigrationDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 134);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MigrationDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
