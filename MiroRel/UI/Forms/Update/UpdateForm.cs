/*
 * Shows an update's projects and pieces for a controller that works through IUpdateForm: the
 * controller fills Model, renders it with Draw or the single Draw methods, and shows or enables
 * the buttons as the update goes on. Continue and Cancel only raise OnContinue and OnCancel. Any
 * closing, whether by the close button, CloseForm or the window frame, first raises OnQuit, whose
 * handlers can keep the window open. SetLangModel and ShowForm set controls directly; the other
 * calls go through OnWindow. SetLangModel must run before DrawWarning, which reads the texts it
 * stores.
 */
namespace MiroRel.UI.Forms.Update
{
    using MiroRel.Controller.Forms.Update;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The update window: the projects to update with their pieces, each project's progress and,
    /// once done, whether it was updated; continue, cancel and close buttons. Calls may come from
    /// another thread than the window's; they are run on the window's.
    /// </summary>
    public class UpdateForm : Form, IUpdateForm
    {
        /// <summary>
        /// Index of the third column added in InitializeComponent; DrawProjects sets its width to
        /// hide or show it.
        /// </summary>
        private const int StatusColumn = 2;

        private Label lblTitle;
        private ListView lstProjects;
        private Label lblWarning;
        private Button btnContinue;
        private Button btnCancel;
        /// <summary>
        /// btnClose sits where btnCancel sits and starts hidden, so the ShowHide methods show the
        /// two in turn.
        /// </summary>
        private Button btnClose;
        /// <summary>
        /// Stored by SetLangModel for DrawWarning; null until then.
        /// </summary>
        private UpdateFormControllerLangModel langModel;

        public bool HideStatusColumn { get; set; }

        public UpdateFormModel Model { get; set; }

        public event EventHandler OnCancel;
        public event EventHandler OnContinue;
        public event EventHandler<IQuitFormEvent> OnQuit;

        public UpdateForm()
        {
            this.InitializeComponent();
            // A fresh model is in place until the controller assigns its own.
            this.Model = new UpdateFormModel();
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.lstProjects = new ListView();
            this.lblWarning = new Label();
            this.btnContinue = new Button();
            this.btnCancel = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(12, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(456, 20);
            // 
            // lstProjects
            // 
            this.lstProjects.Columns.Add(string.Empty, 260);
            this.lstProjects.Columns.Add(string.Empty, 110);
            this.lstProjects.Columns.Add(string.Empty, 80);
            this.lstProjects.FullRowSelect = true;
            this.lstProjects.HeaderStyle = ColumnHeaderStyle.None;
            this.lstProjects.Location = new System.Drawing.Point(12, 38);
            this.lstProjects.MultiSelect = false;
            this.lstProjects.Name = "lstProjects";
            this.lstProjects.Size = new System.Drawing.Size(456, 200);
            this.lstProjects.View = View.Details;
            // 
            // lblWarning
            // 
            this.lblWarning.Location = new System.Drawing.Point(12, 244);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(456, 34);
            this.lblWarning.Visible = false;
            // 
            // btnContinue
            // 
            this.btnContinue.Location = new System.Drawing.Point(312, 284);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(75, 25);
            this.btnContinue.Click += new EventHandler(this.BtnContinue_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(393, 284);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Click += new EventHandler(this.BtnCancel_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(393, 284);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.Visible = false;
            this.btnClose.Click += new EventHandler(this.BtnClose_Click);
            // 
            // UpdateForm
            // 
            this.ClientSize = new System.Drawing.Size(480, 320);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lstProjects);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(this.UpdateForm_FormClosing);
            this.ResumeLayout(false);
        }

        public void ActivateForm()
        {
            this.OnWindow(() => this.Activate());
        }

        public void Draw()
        {
            this.DrawTitle();
            this.DrawProjects();
        }

        /// <summary>
        /// One row per project, then one per piece under it. The progress column shows while the
        /// model shows progress, the status column unless it is hidden.
        /// </summary>
        public void DrawProjects()
        {
            this.OnWindow(() =>
            {
                // Repainting waits until EndUpdate, so the list is not drawn row by row while it
                // is rebuilt.
                this.lstProjects.BeginUpdate();
                // Every draw rebuilds the list from the model, so drawing twice gives no duplicate
                // rows.
                this.lstProjects.Items.Clear();
                foreach (UpdateFormProject project in this.Model.Projects)
                {
                    this.lstProjects.Items.Add(new ListViewItem(new[]
                    {
                        project.ToString(),
                        this.Model.ShowProgress ? project.ProgressToString() : string.Empty,
                        project.Updated ? project.UpdatedString : string.Empty
                    }));
                    foreach (UpdateFormPiece piece in project.Pieces)
                    {
                        // Piece rows are indented by four spaces, leave the progress column blank
                        // and take their project's status text.
                        this.lstProjects.Items.Add(new ListViewItem(new[]
                        {
                            "    " + piece.ToString(),
                            string.Empty,
                            piece.Updated ? project.UpdatedString : string.Empty
                        }));
                    }
                }

                // Width 0 hides the status column; 80 is the width it was created with.
                this.lstProjects.Columns[StatusColumn].Width = this.HideStatusColumn ? 0 : 80;
                this.lstProjects.EndUpdate();
            });
        }

        public void DrawTitle()
        {
            this.OnWindow(() => this.lblTitle.Text = this.Model.Title);
        }

        public void EnableCancel(bool enable)
        {
            this.OnWindow(() => this.btnCancel.Enabled = enable);
        }

        public void EnableContinue(bool enable)
        {
            this.OnWindow(() => this.btnContinue.Enabled = enable);
        }

        public void ShowHideCancelButton(bool show)
        {
            this.OnWindow(() => this.btnCancel.Visible = show);
        }

        public void ShowHideCloseButton(bool show)
        {
            this.OnWindow(() => this.btnClose.Visible = show);
        }

        public void ShowHideContinueButton(bool show)
        {
            this.OnWindow(() => this.btnContinue.Visible = show);
        }

        public void ShowForm()
        {
            // Called directly, not through OnWindow like the other calls.
            this.Show();
        }

        public void CloseForm()
        {
            this.OnWindow(() => this.Close());
        }

        public void SetLangModel(UpdateFormControllerLangModel langModel)
        {
            this.langModel = langModel;
            this.Text = langModel.FormTitle;
            this.lblTitle.Text = langModel.LblTitle;
            this.btnClose.Text = langModel.BtnClose;
            this.btnCancel.Text = langModel.BtnCancel;
            this.btnContinue.Text = langModel.BtnContinue;
        }

        /// <summary>
        /// Tells that some pieces may be left out, as the project lists only part of its pieces.
        /// </summary>
        public void DrawWarning()
        {
            this.OnWindow(() =>
            {
                this.lblWarning.Text = this.langModel.WarningOutOfRange_1 + Environment.NewLine + this.langModel.WarningOutOfRange_2;
                this.lblWarning.Visible = true;
            });
        }

        /// <summary>
        /// Invoke runs the action on the window's thread and waits for it; before the handle
        /// exists, or when already on that thread, the action runs at once on the calling thread.
        /// </summary>
        private void OnWindow(Action action)
        {
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                this.Invoke(action);
            }
            else
            {
                action();
            }
        }

        private void BtnContinue_Click(object sender, EventArgs e)
        {
            this.OnContinue?.Invoke(this, EventArgs.Empty);
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.OnCancel?.Invoke(this, EventArgs.Empty);
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            // Close passes through UpdateForm_FormClosing, so a quit handler can still keep the
            // window open.
            this.Close();
        }

        /// <summary>
        /// Closing asks the quit handlers first; one that cancels the quit keeps the window open.
        /// </summary>
        private void UpdateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A new event each time, so a quit canceled earlier does not carry over.
            QuitFormEvent quit = new QuitFormEvent();
            this.OnQuit?.Invoke(this, quit);
            // With no handler attached, QuitCanceled stays false and the window closes.
            e.Cancel = quit.QuitCanceled;
        }
    }
}
