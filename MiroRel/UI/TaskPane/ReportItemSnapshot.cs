/*
 * Shows the image of a report item snapshot in a zoomed picture box and inserts a new snapshot on
 * double-click or InsertEvent. LoadDisplayAsync stores the context and writes the snapshot's id
 * and name into it before TaskManager runs the logic refresh. UpdateUI then shows the logic's
 * image on the UI thread. InsertEvent uses the context from the last load, so a load must come
 * first.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PWInspector.Common.Models;
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.UI;
using MiroRel.Util;

namespace MiroRel.UI.TaskPane
{
    public partial class ReportItemSnapshot : UserControl, IViewTreeDisplay
    {
        public string TempImage { get; set; }

        public Config Config { get; set; }

        private UDFBuilder UDFBuilder { get; set; }

        private ReportItemSnapshotLogic Logic { get; set; }

        private TaskManager TaskManager { get; set; }

        private Context Ctx { get; set; }

        public ReportItemSnapshot()
        {
            this.Dock = DockStyle.Fill;
            UDFBuilder = new UDFBuilder();
            Logic = new ReportItemSnapshotLogic();
            TaskManager = new TaskManager();
            Config = new Config();
            // SaveImage writes PNG data to this path.
            TempImage = Config.SnapTmp;
            InitializeComponent();
        }

        public UserControl GetUserControl()
        {
            return this;
        }

        public async System.Threading.Tasks.Task LoadDisplayAsync(TreeNodeObj obj, Context ctx)
        {
            try
            {
                Ctx = ctx;
                // These values are set on the shared context before the refresh runs, so the logic
                // sees which snapshot to fetch.
                ctx.ReportItemSnapshot = obj.Id;
                ctx.ReportItemSnapshotName = obj.Name;
                await TaskManager.Run(
                    async () =>
                    {
                        await Logic.RefreshModelAsync(ctx);
                    },
                    UpdateUI);
            }
            catch (IMOpenAPI.RestException e)
            {
                throw e;
            }
        }

        public bool ShouldDisplay(TreeNodeObj obj)
        {
            if (obj.Type == TreeNodeObj.TreeNodeType.ReportItemSnapshot)
            {
                return true;
            }

            return false;
        }

        private void UpdateUI()
        {
            this.Invoke((Action)(() =>
            {
                pictureBox1.Image = Logic.Image;
                // Zoom scales the image to fit while keeping its aspect ratio.
                pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            }));
        }

        private void FDoubleClick(object sender, EventArgs e)
        {
            InsertEvent(sender, e);
        }

        public void SaveImage(Image img)
        {
            img.Save(TempImage, ImageFormat.Png);
        }

        public void InsertEvent(object sender, EventArgs e)
        {
            PWSnap temp = new PWSnap(string.Empty, Ctx, false);
            // The insert runs on the thread pool without being awaited, so this handler returns at
            // once and the UI thread is not blocked.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await Logic.InsertNewImageAsync(temp);
            });
        }

        public void CancelLoading()
        {
            TaskManager.Cancel();
        }
    }
}
