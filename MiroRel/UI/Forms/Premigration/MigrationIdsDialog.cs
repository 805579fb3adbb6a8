/*
 * Question dialog on QuestionDialog whose two buttons return OK and Cancel. SetLangModel supplies
 * the title, and the model gives the message and OK text. ShowDialogResponse maps the modal result
 * through DialogUtil, while ShowDialog shows only an OK button with the given or default message.
 */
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
    public class MigrationIdsDialog : QuestionDialog, IMigrationIdsDialog
    {
        private MigrationIdsDialogLangModel LangModel { get; set; }

        public MigrationIdsDialog() : base("btnOk", DialogResult.OK, "btnCancel", DialogResult.Cancel)
        {
            this.ClientSize = new System.Drawing.Size(400, 134);
            // A default model lets both Show methods read its members before SetLangModel is
            // called.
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
            this.btnAccept.Text = "OK";
            this.btnRefuse.Visible = false;
            // The result is not returned; with the refuse button hidden, only OK or closing ends
            // it.
            base.ShowDialog();
        }

        public DialogResponse ShowDialogResponse()
        {
            this.lblMessage.Text = LangModel.Message;
            this.btnAccept.Text = LangModel.OkButton;
            this.btnRefuse.Text = Resources.Language.language.RL0011;
            this.btnRefuse.Visible = true;
            return DialogUtil.Convert(base.ShowDialog());
        }
    }
}
