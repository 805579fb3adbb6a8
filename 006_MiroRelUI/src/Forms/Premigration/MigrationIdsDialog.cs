using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Migration;
using MiroRel.UI.Util;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.Premigration
{
    /// <summary>
    /// Modal question that opens the conversion of old piece ids: its OK button starts the
    /// conversion, Cancel leaves the workbook as it is.
    /// </summary>
    public class MigrationIdsDialog : Form, IMigrationIdsDialog
    {
        private MigrationIdsDialogLangModel LangModel { get; set; }

        public MigrationIdsDialog()
        {
            InitializeComponent();
            LangModel = new MigrationIdsDialogLangModel();
        }

        public void SetLangModel(MigrationIdsDialogLangModel langModel)
        {
            LangModel = langModel;
            this.Text = langModel.Title;
        }

        public void ShowDialog(string msg = null)
        {
            this.lblMessage.Text = msg ?? LangModel.Message;
            this.btnOk.Text = "OK";
            this.btnCancel.Visible = false;
            base.ShowDialog();
        }

        public DialogResponse ShowDialogResponse()
        {
            this.lblMessage.Text = LangModel.Message;
            this.btnOk.Text = LangModel.OkButton;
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
            // MigrationIdsDialog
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
            this.Name = "MigrationIdsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
