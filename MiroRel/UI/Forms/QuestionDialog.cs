/*
 * Base layout for modal two-answer questions: a centred message filling the window above a bottom
 * strip with the accept and refuse buttons, whose DialogResult values end the dialog. Subclasses
 * pass the buttons' control names and results, and set the texts themselves.
 */
using System.Windows.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// A modal message with two answers below it: the layout of the add-in's small question
    /// dialogs (disconnect, update on connect, migration).
    /// </summary>
    public class QuestionDialog : Form
    {
        protected Label lblMessage;
        protected Button btnAccept;
        protected Button btnRefuse;

        protected QuestionDialog(string acceptName, DialogResult accept, string refuseName, DialogResult refuse)
        {
            this.lblMessage = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Name = "lblMessage" };
            this.btnAccept = new Button { DialogResult = accept, Name = acceptName };
            this.btnRefuse = new Button { DialogResult = refuse, Name = refuseName };
            // RightToLeft puts the first added control at the right, so refuse ends at the right
            // edge with accept to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(this.btnRefuse);
            buttons.Controls.Add(this.btnAccept);
            // The label is added before the panel so that docking gives the panel its bottom strip
            // first and the label fills what is left.
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(buttons);
            // Enter clicks accept and Esc clicks refuse.
            this.AcceptButton = this.btnAccept;
            this.CancelButton = this.btnRefuse;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
