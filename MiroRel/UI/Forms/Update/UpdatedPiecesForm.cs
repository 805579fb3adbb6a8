using MiroRel.Controller.Forms.Update;
using System;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.Update
{
    /// <summary>
    /// Lists, per workspace and project, the pieces whose values were updated. It stays open
    /// without blocking, and the controller adds to it while it is open.
    /// </summary>
    public class UpdatedPiecesForm : Form, IUpdatedPiecesForm
    {
        private Label lblTitle;
        private TreeView tvPieces;
        private Button btnOk;

        public UpdatedProjectModel Model { get; set; }

        public event EventHandler OnClose;

        public UpdatedPiecesForm(UpdatedProjectModel model)
        {
            this.lblTitle = new Label { Dock = DockStyle.Top, Height = 30 };
            this.tvPieces = new TreeView { Dock = DockStyle.Fill, Name = "tvPieces" };
            this.btnOk = new Button { Name = "btnOk", Dock = DockStyle.Bottom };
            this.btnOk.Click += (s, e) => this.Close();
            this.Controls.Add(this.tvPieces);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnOk);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(360, 300);
            // The controller opens the same form again on a later save, so the user's close only
            // hides it.
            this.FormClosing += (s, e) =>
            {
                e.Cancel = e.CloseReason == CloseReason.UserClosing;
                this.Hide();
                OnClose?.Invoke(this, EventArgs.Empty);
            };
            this.Model = model;
        }

        public void ShowForm()
        {
            // A save notification calls from a pool thread: the form is drawn and shown on Excel's
            // window thread.
            ExcelDna.Integration.ExcelAsyncUtil.QueueAsMacro(() =>
            {
                DrawUpdatedPieces(Model);
                this.Show();
            });
        }

        /// <summary>
        /// One node per project ("workspace - project"), its updated pieces below it.
        /// </summary>
        public void DrawUpdatedPieces(UpdatedProjectModel model)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => DrawUpdatedPieces(model)));
                return;
            }
            Model = model;
            this.tvPieces.Nodes.Clear();
            if (model == null)
            {
                return;
            }
            foreach (var project in model.UpdatedProject)
            {
                var node = this.tvPieces.Nodes.Add(project.WorkspaceName + " - " + project.ProjectName);
                foreach (var piece in project.Pieces)
                {
                    node.Nodes.Add(piece);
                }
                node.Expand();
            }
        }

        public UpdatedProjectModel GetCurrentUpdatedPieces()
        {
            return Model;
        }

        public void SetLangModel(UpdatePiecesFormControllerLangModel langModel)
        {
            this.Text = langModel.FormTitle;
            this.lblTitle.Text = langModel.LblTitle;
            this.btnOk.Text = langModel.BtnOk;
        }
    }
}
