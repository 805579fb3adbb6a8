using System.Windows.Forms;

namespace MiroRel.UI.Forms.SimpleMessage
{
    /// <summary>
    /// A small window without buttons telling that a long operation runs; shown without blocking
    /// and closed by its caller when the operation ends.
    /// </summary>
    public class SimpleMessage : Form
    {
        private Label lblMessage;

        public SimpleMessage()
        {
            this.lblMessage = new Label();
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(320, 90);
        }

        public void SetLangModel(SimpleMessageLangModel langModel)
        {
            this.Text = langModel.Title;
            this.lblMessage.Text = langModel.Message;
        }

        /// <summary>
        /// Shows the message and paints it at once, as the caller's operation keeps the UI thread.
        /// </summary>
        public new void Show()
        {
            base.Show();
            this.Refresh();
        }
    }
}
