/*
 * Preview window fed by its Model. The controller sets Model, calls Render to copy the title,
 * button text and image into the controls, then calls ShowForm.
 */
using MiroRel.Controller.Forms.Migration;
using System;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.Migration
{
    /// <summary>
    /// Shows the picture of a snapshot to convert. The one window serves every preview: closing
    /// hides it, and the next preview shows it again.
    /// </summary>
    public class SnapPreviewForm : Form, ISnapPreviewForm
    {
        public SnapPreviewFormModel Model { get; set; }

        public SnapPreviewForm()
        {
            InitializeComponent();
            Model = new SnapPreviewFormModel();
        }

        public void ShowForm()
        {
            this.Show();
            // Activate brings the window to the front also when it was already shown behind
            // others.
            this.Activate();
        }

        public void Render()
        {
            this.Text = Model.Strings.Title;
            this.btnClose.Text = Model.Strings.Close;
            this.pictureBox.Image = Model.Preview;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void SnapPreviewForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only the user's close becomes a hide; other close reasons let the form really close.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        private void InitializeComponent()
        {
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.btnClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox.Location = new System.Drawing.Point(12, 12);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(456, 320);
            this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(372, 342);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(96, 26);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // SnapPreviewForm
            // 
            this.ClientSize = new System.Drawing.Size(480, 380);
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.btnClose);
            this.Name = "SnapPreviewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SnapPreviewForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pictureBox;
        private System.Windows.Forms.Button btnClose;
    }
}
