/*
 * Modeless, top-most wait window with a marquee bar. The caller shows it with ShowForm, closes it
 * with CloseForm and hears the cancel button through OnCancel. Setting Model copies its title and
 * button text into the controls, so it must happen after InitializeComponent, as the constructor
 * does. The cursor helpers save, set and restore Cursor.Current around the work.
 */
using MiroRel.Controller.Forms;
using System;
using System.Windows.Forms;

namespace MiroRel.UI.Forms
{
    /// <summary>
    /// Busy window shown while a long step runs: its title, a running bar and a cancel button.
    /// </summary>
    public class LoadingForm : Form, ILoadingForm
    {
        private LoadingFormModel model;
        private Cursor savedCursor;
        private Label lblTitle;
        private ProgressBar progressBar;
        private Button btnCancel;

        public event EventHandler OnCancel;

        public LoadingFormModel Model
        {
            get { return this.model; }
            set
            {
                this.model = value;
                this.lblTitle.Text = value.Title;
                this.btnCancel.Text = value.CancelBtnText;
            }
        }

        public LoadingForm()
        {
            this.InitializeComponent();
            this.Model = new LoadingFormModel();
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.progressBar = new ProgressBar();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(12, 12);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(336, 20);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 38);
            this.progressBar.MarqueeAnimationSpeed = 30;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(336, 18);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(273, 66);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Click += new EventHandler(this.BtnCancel_Click);
            // 
            // LoadingForm
            // 
            this.ClientSize = new System.Drawing.Size(360, 102);
            this.ControlBox = false;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "LoadingForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        public void ShowForm()
        {
            this.ShowForm(true);
        }

        public void ShowForm(bool showButton)
        {
            this.btnCancel.Visible = showButton;
            this.Show();
            // Refresh paints the window at once, before the caller goes on with its work.
            this.Refresh();
        }

        public void CloseForm()
        {
            this.Close();
        }

        public void BackUpCursor()
        {
            // Must run before RestoreCursor, which otherwise sets the field's initial null.
            this.savedCursor = Cursor.Current;
        }

        public void RestoreCursor()
        {
            Cursor.Current = this.savedCursor;
        }

        public void SetLoadingCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.OnCancel?.Invoke(this, EventArgs.Empty);
        }
    }
}
