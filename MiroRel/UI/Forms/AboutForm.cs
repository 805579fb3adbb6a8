/*
 * Builds an about dialog whose version, build and date text come from the running assembly's
 * attributes and a DLL's file timestamp, replacing the placeholder text set in
 * InitializeComponent. The constructor lays out the controls first and then overwrites the label
 * texts, so SetComponentStrings must run after InitializeComponent. A paint handler draws a
 * divider line, and the notices link opens a documentation PDF, showing an error box if it cannot
 * be opened.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using MiroRel.Util;
using MiroRel.Controller.Ribbon;
using MiroRel.Resources.Language;

namespace MiroRel.UI.Forms
{
    public class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
            SetComponentStrings();
            this.Text = language.RL0044;
        }

        private void SetComponentStrings()
        {
            string year = string.Empty;

            this.lblVersion.Text = GetVersionSection(out year);
            this.lblCopyright.Text = "©2018-" + year + " LanroVel México Metrología \nS.A. de C.V. \nAll rights reserved.";
            this.lblWelneTraRights.Text = "©1994-" + year + " WelneTra Software Inc. \nAll rights reserved.";
        }

        private string GetVersionSection(out string year)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyInformationalVersionAttribute[] version = assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false) as AssemblyInformationalVersionAttribute[];
            AssemblyCopyrightAttribute[] copyright = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false) as AssemblyCopyrightAttribute[];
            string mainVersion = version[0].InformationalVersion.ToString();
            string copyrightStr = copyright[0].Copyright.ToString();
            
            year = copyrightStr.Split(' ')[1].Split('-')[1];
            // Example: "1.0 (build 10216)" gives versionStr "1.0 " and buildStr "(build 10216)".
            // The trailing space separates the version from "for" in the result. A version with no
            // '(' makes IndexOf return -1, and Remove then throws.
            string versionStr = mainVersion.Remove(mainVersion.IndexOf('('));
            string buildStr = mainVersion.Substring(mainVersion.IndexOf('('));

            DateTime lastInstallDate = File.GetLastWriteTime(AppDomain.CurrentDomain.BaseDirectory + "\\ObmeVoForExcel_Inspector.dll");
            // The invariant culture keeps the month name in English whatever the user's locale,
            // e.g. "April 2019".
            string lastInstallDateStr = lastInstallDate.ToString("MMMM yyyy", CultureInfo.InvariantCulture);

            return "LanroVel|ObmeVo™ " + versionStr + "for Excel (Inspector) \n" +
                    buildStr + "\n" + lastInstallDateStr;
        }

        private void AboutForm_Paint(object sender, PaintEventArgs e)
        {
            Graphics graph = e.Graphics;

            Pen pen;
            pen = new Pen(Color.FromArgb(255, 170, 183, 190));
            pen.Width = 1.0F;
            // The divider sits at 82% of the form's outer height, e.g. 540 gives y = 442. It is
            // inset 32 pixels from both ends of the clip rectangle.
            graph.DrawLine(pen, 32, (int)(this.Height * 0.82), e.ClipRectangle.Width - 32, (int)(this.Height * 0.82));
        }

        private void OpenPdf()
        {
            Config config = new Config();
            FileService fileService = new FileService();
            RibbonHelpController ctr = new RibbonHelpController();
            PolyMessageBox msgBox = new PolyMessageBox();
            string path = config.DocumentationFilePath + "LanroVelObmeVo_ThirdPartyNotices.pdf";
            if (!fileService.Exists(path))
            {
                path = config.DocumentationFilePath + "LanroVelObmeVo_ThirdPartyNotices.pdf";
            }
            // If opening fails, the help controller's generic unexpected-error message and title
            // are shown instead.
            if (!fileService.OpenFile(path))
            {
                string msg = ctr.GetUnexpectedErrorMsg();
                string title = ctr.GetMessageTitle();
                msgBox.Show(msg, title, true);
            }
        }

        private void linkThirdPartyNotices_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OpenPdf();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.lblWelneTraRights = new System.Windows.Forms.Label();
            this.lblTrademark = new System.Windows.Forms.Label();
            this.pbWelneTra = new System.Windows.Forms.PictureBox();
            this.pbHeader = new System.Windows.Forms.PictureBox();
            this.linkThirdPartyNotices = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbWelneTra)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeader)).BeginInit();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.Location = new System.Drawing.Point(32, 182);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(356, 54);
            this.lblVersion.TabIndex = 13;
            this.lblVersion.Text = "LanroVel|ObmeVo 2019 1.0 for Inspector\r\n(build 10216)\r\nApril 2019";
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCopyright.Location = new System.Drawing.Point(32, 246);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(305, 54);
            this.lblCopyright.TabIndex = 14;
            this.lblCopyright.Text = "©2018-2020 LanroVel México Metrología \r\nS.A. de C.V.\r\nAll rights reserved.";
            // 
            // lblWelneTraRights
            // 
            this.lblWelneTraRights.AutoSize = true;
            this.lblWelneTraRights.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWelneTraRights.Location = new System.Drawing.Point(32, 312);
            this.lblWelneTraRights.Name = "lblWelneTraRights";
            this.lblWelneTraRights.Size = new System.Drawing.Size(273, 36);
            this.lblWelneTraRights.TabIndex = 15;
            this.lblWelneTraRights.Text = "©2018-2020 WelneTra Software Inc.\r\nAll rights reserved.";
            // 
            // lblTrademark
            // 
            this.lblTrademark.AutoSize = true;
            this.lblTrademark.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTrademark.Location = new System.Drawing.Point(32, 361);
            this.lblTrademark.Name = "lblTrademark";
            this.lblTrademark.Size = new System.Drawing.Size(356, 45);
            this.lblTrademark.TabIndex = 16;
            this.lblTrademark.Text = "LanroVel is a registered trademark of WelneTra Software Inc.\r\nWelneTra, Po" +
    "lyWorks|Inspector, LanroVel|ObmeVo,\r\nLanroVel|Reviewer are trademarks of " +
    "WelneTra Software Inc.";
            // 
            // pbWelneTra
            // 
            this.pbWelneTra.Image = ((System.Drawing.Image)(resources.GetObject("pbWelneTra.Image")));
            this.pbWelneTra.Location = new System.Drawing.Point(205, 459);
            this.pbWelneTra.Margin = new System.Windows.Forms.Padding(0);
            this.pbWelneTra.Name = "pbWelneTra";
            this.pbWelneTra.Size = new System.Drawing.Size(203, 50);
            this.pbWelneTra.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbWelneTra.TabIndex = 18;
            this.pbWelneTra.TabStop = false;
            // 
            // pbHeader
            // 
            this.pbHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pbHeader.Image = ((System.Drawing.Image)(resources.GetObject("pbHeader.Image")));
            this.pbHeader.Location = new System.Drawing.Point(0, 0);
            this.pbHeader.Margin = new System.Windows.Forms.Padding(0);
            this.pbHeader.Name = "pbHeader";
            this.pbHeader.Size = new System.Drawing.Size(425, 180);
            this.pbHeader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbHeader.TabIndex = 19;
            this.pbHeader.TabStop = false;
            // 
            // linkThirdPartyNotices
            // 
            this.linkThirdPartyNotices.AutoSize = true;
            this.linkThirdPartyNotices.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkThirdPartyNotices.Location = new System.Drawing.Point(32, 417);
            this.linkThirdPartyNotices.Name = "linkThirdPartyNotices";
            this.linkThirdPartyNotices.Size = new System.Drawing.Size(108, 15);
            this.linkThirdPartyNotices.TabIndex = 20;
            this.linkThirdPartyNotices.TabStop = true;
            this.linkThirdPartyNotices.Text = "Third Party Notices";
            this.linkThirdPartyNotices.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkThirdPartyNotices_LinkClicked);
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(425, 509);
            this.Controls.Add(this.linkThirdPartyNotices);
            this.Controls.Add(this.pbHeader);
            this.Controls.Add(this.pbWelneTra);
            this.Controls.Add(this.lblTrademark);
            this.Controls.Add(this.lblWelneTraRights);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblVersion);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About LanroVel|ObmeVo™";
            this.TopMost = true;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.AboutForm_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pbWelneTra)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbHeader)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private IContainer components;
        private Label lblVersion;
        private Label lblCopyright;
        private Label lblWelneTraRights;
        private Label lblTrademark;
        private PictureBox pbWelneTra;
        private PictureBox pbHeader;
        private LinkLabel linkThirdPartyNotices;
    }
}
