using MiroRel.Controller.Forms;
using MiroRel.UI.Util;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.Premigration
{
    /// <summary>
    /// Modal message of the legacy migration: its outcome with OK only, or a question whose OK
    /// button names the action about to run, with Cancel beside it.
    /// </summary>
    public class MigrationDialog : QuestionDialog, IMigrationDialog
    {
        private MigrationDialogLangModel LangModel { get; set; }

        public MigrationDialog() : base("btnOk", DialogResult.OK, "btnCancel", DialogResult.Cancel)
        {
            this.ClientSize = new System.Drawing.Size(400, 134);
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
            this.btnAccept.Text = "OK";
            this.btnRefuse.Visible = false;
            base.ShowDialog();
        }

        public DialogResponse ShowDialogResponse(string msg, string btnOkTxt)
        {
            this.lblMessage.Text = msg ?? LangModel.DefaultMessage;
            this.btnAccept.Text = btnOkTxt;
            this.btnRefuse.Text = Resources.Language.language.RL0011;
            this.btnRefuse.Visible = true;
            return DialogUtil.Convert(base.ShowDialog());
        }
    }
}
