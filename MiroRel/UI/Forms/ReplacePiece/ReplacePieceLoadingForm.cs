/*
 * Small modeless window, owned by Excel's main window, with a moving marquee bar shown while the
 * pieces are retrieved. It has no title-bar close, so it ends either through Cancel, which closes
 * it and raises OnCancel, or through CloseForm from the controller.
 */
using MiroRel.Controller.Forms.ReplacePiece;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace MiroRel.UI.Forms.ReplacePiece
{
    /// <summary>
    /// Shown while the pieces of the workbook and of the active project are retrieved; its cancel
    /// button closes it and raises OnCancel.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ReplacePieceLoadingForm : Form, IReplacePieceLoadingForm
    {
        private Label lblRetrievingInfo;
        private ProgressBar pbLoading;
        private Button btnCancel;

        public event EventHandler OnCancel;

        public ReplacePieceLoadingForm()
        {
            InitializeComponent();
        }

        public void SetLangModel(ReplacePieceLoadingFormLangModel langModel)
        {
            UseInvoke(() =>
            {
                lblRetrievingInfo.Text = langModel.LblRetrievingInfo;
                btnCancel.Text = langModel.BtnCancel;
            });
        }

        public void ShowForm()
        {
            UseInvoke(() =>
            {
                NativeWindow owner = new NativeWindow();
                owner.AssignHandle(ExcelDna.Integration.ExcelDnaUtil.WindowHandle);
                Show(owner);
            });
        }

        public void CloseForm()
        {
            UseInvoke(() =>
            {
                // After the user cancelled, the closed modeless form is disposed, so a later
                // CloseForm from the controller does nothing; with no handle left, UseInvoke runs
                // this directly.
                if (!IsDisposed)
                {
                    Close();
                }
            });
        }

        private void UseInvoke(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // The form is closed before OnCancel is raised, so handlers find it already gone.
            Close();
            OnCancel?.Invoke(this, e);
        }

        private void InitializeComponent()
        {
            lblRetrievingInfo = new Label { Name = "lblRetrievingInfo", AutoSize = true, Location = new Point(12, 12) };
            pbLoading = new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 36), Size = new Size(276, 16) };
            btnCancel = new Button { Name = "btnCancel", Location = new Point(208, 62), Size = new Size(80, 23) };
            btnCancel.Click += BtnCancel_Click;
            Controls.AddRange(new Control[] { lblRetrievingInfo, pbLoading, btnCancel });

            ClientSize = new Size(300, 96);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
