using System;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExcelStandIn;
using MiroRel.Controller.TaskPane;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Polyworks;
using MiroRel.UI.TaskPane;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The task pane (J3–J6, J10, J23) in the Excel stand-in with the add-in loaded, against the
    /// stand-in server: project Housing open in an inspector on piece Housing 001, Cover in a
    /// reviewer, both of workspace Gearbox. Each test runs on a UI thread with a message loop, as
    /// the pane runs in Excel.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class TaskPaneTests
    {
        /// <summary>
        /// Runs body on a new thread that owns a window and its message loop; modal dialogs that
        /// open meanwhile are answered by answer (their form), checked every 100 ms.
        /// </summary>
        private static void OnUiThread(Func<XlApplication, Task> body, Action<Form> answer = null)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                var window = new Form { ShowInTaskbar = false };
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != window && f.Modal).ToList())
                    {
                        answer?.Invoke(f);
                    }
                };
                window.Load += async (s, e) =>
                {
                    var app = new XlApplication();
                    try
                    {
                        app.AttachWindow(SynchronizationContext.Current, window.Handle);
                        app.Workbooks.Add();
                        app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
                        timer.Start();
                        await body(app);
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                    }
                    finally
                    {
                        timer.Stop();
                        foreach (Microsoft.Office.Interop.Excel.Workbook wb in app.Workbooks)
                        {
                            wb.Saved = true;
                        }
                        app.Quit();
                        window.Close();
                    }
                };
                Application.Run(window);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the UI thread did not finish");
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>A pane in a window of its own, connected as the controller connects it.</summary>
        private static async Task<PolyworksTaskPanel> ConnectedPane(ConnectSource source)
        {
            var pane = new PolyworksTaskPanel { Model = new PolyworksTaskPanelModel() };
            pane.SetLangModel(new PolyworksTaskPanelLangModel());
            new Form { Controls = { pane }, ShowInTaskbar = false }.Show();
            DataSourceData data = await new RoutingTable().StartInstanceServer(source.WorkspaceFullPath, source.ProjectName);
            await ObmeVoApp.App.ActiveWorkbook.Connect(data.DataSource);
            pane.Model.IsConnected = true;
            await pane.RenderConnected(source.InstanceName);
            return pane;
        }

        private static TreeView Tree(Control pane)
        {
            return (TreeView)pane.Controls.Find("treeView", true).Single();
        }

        private static string Path_(TreeNode node)
        {
            return node.Parent == null ? node.Text : Path_(node.Parent) + "/" + node.Text;
        }

        [Fact]
        public void TheTreeShowsTheInstanceWithItsActivePieceExpandedAndBold()
        {
            using (new StandInServer())
            {
                OnUiThread(async app =>
                {
                    var sources = new ConnectFormLogic().SetDataSources(new RoutingTable().FindDataSources());
                    Assert.Equal(new[] { "Gearbox - Cover", "Gearbox - Housing" }, sources.Select(s => s.InstanceName));

                    var pane = await ConnectedPane(sources[1]);

                    TreeView tree = Tree(pane);
                    TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
                    Assert.Equal("Gearbox - Housing", root.Text);
                    TreeNode housing = root.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Housing");
                    Assert.Equal(new[] { "Housing 001", "Housing 002", "RL0168" }, housing.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                    TreeNode active = housing.Nodes.Cast<TreeNode>().Single(n => n.Text == "Housing 001");
                    Assert.True(active.NodeFont.Bold);
                    Assert.True(active.IsExpanded);
                    Assert.Equal(new[] { "RL0162", "RL0167", "RL0170" }, active.Nodes.Cast<TreeNode>().Select(n => n.Text));
                });
            }
        }
    }
}
