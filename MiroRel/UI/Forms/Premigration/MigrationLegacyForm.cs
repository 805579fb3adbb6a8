/*
 * Shows the legacy migration prompt and mirrors a MigrationFormModel that the controller fills and
 * then asks to be drawn through Render. Convert, Cancel and the user's attempts to close are only
 * raised as events, and the form never closes itself on them. The controller closes it through
 * CloseForm, which sets a flag so that FormClosing lets that one close through instead of
 * cancelling it.
 */
using MiroRel.Controller.Forms;
using System;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.Premigration
{
    /// <summary>
    /// Window of the legacy migration: a message, Convert and Cancel, and the progress of the
    /// conversion once it runs. The user's close is passed to the controller, which decides.
    /// </summary>
    public class MigrationLegacyForm : Form, IMigrationForm
    {
        public event EventHandler OnConvert;
        public event EventHandler OnClose;
        public event EventHandler OnCancel;

        /// <summary>
        /// Render reads this each time it is called, so changing the model alone does not update
        /// the controls.
        /// </summary>
        public MigrationFormModel Model { get; set; }

        /// <summary>
        /// Set while the controller closes the form, so that close is not passed back to it.
        /// </summary>
        private bool ClosingByController { get; set; }

        public MigrationLegacyForm()
        {
            InitializeComponent();
            Model = new MigrationFormModel();
            ClosingByController = false;
        }

        public void ShowForm()
        {
            this.Show();
        }

        public void Render()
        {
            this.Text = Model.Strings.Title;
            this.lblMessage.Text = Model.Strings.MainMessage;
            this.lblProgress.Text = Model.Strings.ProgressMessage;
            this.btnConvert.Text = Model.Strings.ConvertButton;
            this.btnCancel.Text = Model.Strings.CancelButton;
            this.btnConvert.Visible = Model.ShowConvertButton;
            this.btnCancel.Visible = Model.ShowCancelButton;
            // Centred, a 96-pixel button in the 440-pixel client area sits at (440 - 96) / 2 =
            // 172; otherwise it goes 8 pixels right of Convert, 224 + 96 + 8 = 328, which is its
            // designer position.
            this.btnCancel.Left = Model.CenterCancelButton ? (this.ClientSize.Width - this.btnCancel.Width) / 2 : this.btnConvert.Right + 8;
            this.lblProgress.Visible = Model.ShowProgressBar;
            this.progressBar.Visible = Model.ShowProgressBar;
            // Maximum is kept at least 1 and Value is clamped into 0..Maximum, since ProgressBar
            // throws on a value out of range; with a total of 0 and progress 5, Maximum is 1 and
            // Value is 1.
            this.progressBar.Maximum = Math.Max(Model.ProgressTotal, 1);
            this.progressBar.Value = Math.Max(0, Math.Min(Model.Progress, this.progressBar.Maximum));
        }

        public void CloseForm()
        {
            // The flag is set before Close so that the FormClosing handler sees it and does not
            // cancel.
            ClosingByController = true;
            this.Close();
        }

        public void HideForm()
        {
            this.Hide();
        }

        public void ActivateForm()
        {
            this.Show();
            this.Activate();
        }

        private void btnConvert_Click(object sender, EventArgs e)
        {
            OnConvert?.Invoke(this, EventArgs.Empty);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            OnCancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The user's close stays open and goes to the controller, which closes the form or, while
        /// converting, stops the conversion first.
        /// </summary>
        private void MigrationLegacyForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!ClosingByController)
            {
                e.Cancel = true;
                OnClose?.Invoke(this, EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblProgress = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btnConvert = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(16, 16);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(408, 64);
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(16, 84);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(408, 20);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(16, 106);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(408, 18);
            // 
            // btnConvert
            // 
            this.btnConvert.Location = new System.Drawing.Point(224, 136);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(96, 26);
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(328, 136);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 26);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // MigrationLegacyForm
            // 
            this.ClientSize = new System.Drawing.Size(440, 174);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MigrationLegacyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MigrationLegacyForm_FormClosing);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.Button btnCancel;
    }
}
