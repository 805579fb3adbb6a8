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
    /// The task pane in the Excel stand-in with the add-in loaded, against the
    /// stand-in server: project Housing open in an inspector on piece Housing 001, Cover in a
    /// reviewer, both of workspace Gearbox. Each test runs on a UI thread with a message loop, as
    /// the pane runs in Excel.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class TaskPaneTests
    {
        /// <summary>
        /// Every test shares this one context, so all posted bodies run one after another on the
        /// same thread and message loop.
        /// </summary>
        internal static Lazy<SynchronizationContext> UiContext => UiThread.Context;

        /// <summary>
        /// Runs body on the UI thread with Excel and the add-in started in a window, as in Excel;
        /// modal dialogs that open meanwhile are handed to answer, checked every 100 ms (none is
        /// expected without it).
        /// </summary>
        private static void OnUiThread(Func<XlApplication, Task> body, Action<Form> answer = null)
        {
            // Both are written on the UI thread and read here only after done is set, so the wait
            // below orders the accesses.
            Exception failure = null, unexpected = null;
            var done = new ManualResetEventSlim();
            UiContext.Value.Post(async _ =>
            {
                // The main form gives the add-in a window handle and stays out of the modal scan
                // below.
                var main = new Form { ShowInTaskbar = false };
                main.Show();
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // The list is a snapshot, because closing a form inside the loop changes
                    // Application.OpenForms.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Modal).ToList())
                    {
                        if (answer == null)
                        {
                            // Only the first unexpected dialog is recorded, but every one is
                            // closed so the body's ShowForm call can return.
                            unexpected = unexpected ?? new InvalidOperationException("unexpected dialog: " + f.Text);
                            f.Close();
                            continue;
                        }
                        answer(f);
                    }
                };
                var app = new XlApplication();
                try
                {
                    // The UI thread's context and the main form's handle are passed together, so
                    // the add-in is attached to this window and thread.
                    app.AttachWindow(SynchronizationContext.Current, main.Handle);
                    app.Workbooks.Add();
                    app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
                    // The timer starts only after the add-in is loaded, so dialogs are answered
                    // only while the body runs.
                    timer.Start();
                    await body(app);
                }
                catch (Exception ex)
                {
                    // The exception is captured here rather than thrown, because a throw inside an
                    // async void post would not reach the test thread.
                    failure = ex;
                }
                finally
                {
                    timer.Stop();
                    // Marking each workbook saved means Quit meets no unsaved changes.
                    foreach (Microsoft.Office.Interop.Excel.Workbook wb in app.Workbooks)
                    {
                        wb.Saved = true;
                    }
                    app.Quit();
                    // This also closes the windows that ConnectedPane opened, since the helper
                    // keeps no reference to them.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        f.Close();
                    }
                    // Set in finally, so the test thread is released even when cleanup follows a
                    // failure.
                    done.Set();
                }
            }, null);
            // Two minutes is the limit for the whole body, including dialogs and waits.
            Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "the UI thread did not finish");
            // A failure from the body takes precedence; an unexpected dialog is reported only when
            // the body itself succeeded.
            failure = failure ?? unexpected;
            if (failure != null)
            {
                // Rethrowing keeps the original stack trace of the failure that happened on the UI
                // thread.
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>A pane in a window of its own, connected as the controller connects it.</summary>
        private static async Task<PolyworksTaskPanel> ConnectedPane(ConnectSource source)
        {
            // The steps follow the controller's order: model and language first, then a shown
            // window, then the server, workbook connection, connected flag and render.
            var pane = new PolyworksTaskPanel { Model = new PolyworksTaskPanelModel() };
            pane.SetLangModel(new PolyworksTaskPanelLangModel());
            // Showing the form gives the pane a handle, which its tree and controls need before
            // rendering.
            new Form { Controls = { pane }, ShowInTaskbar = false }.Show();
            DataSourceData data = await new RoutingTable().StartInstanceServer(source.WorkspaceFullPath, source.ProjectName);
            // The workbook is connected to the data source that the instance server returned
            // before the pane is told it is connected.
            await ObmeVoApp.App.ActiveWorkbook.Connect(data.DataSource);
            pane.Model.IsConnected = true;
            await pane.RenderConnected(source.InstanceName);
            return pane;
        }

        /// <summary>
        /// Single throws unless exactly one control named treeView exists anywhere under the pane.
        /// </summary>
        private static TreeView Tree(Control pane)
        {
            return (TreeView)pane.Controls.Find("treeView", true).Single();
        }

        private static string Path_(TreeNode node)
        {
            // Joins texts from the root down; for example, the active piece gives "Gearbox -
            // Housing/Gearbox/Housing/Housing 001".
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
                    // Index 1 of this list is the Housing instance, which the next line connects.
                    Assert.Equal(new[] { "Gearbox - Cover", "Gearbox - Housing" }, sources.Select(s => s.InstanceName));

                    var pane = await ConnectedPane(sources[1]);

                    TreeView tree = Tree(pane);
                    TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
                    Assert.Equal("Gearbox - Housing", root.Text);
                    // root.Nodes[0] is the Gearbox workspace node, and its Housing child is the
                    // project.
                    TreeNode housing = root.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Housing");
                    Assert.Equal(new[] { "Housing 001", "Housing 002", "RL0168" }, housing.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
                    TreeNode active = housing.Nodes.Cast<TreeNode>().Single(n => n.Text == "Housing 001");
                    // NodeFont is non-null here, since the active piece is given its own font.
                    Assert.True(active.NodeFont.Bold);
                    Assert.True(active.IsExpanded);
                    Assert.Equal(new[] { "RL0162", "RL0167", "RL0170" }, active.Nodes.Cast<TreeNode>().Select(n => n.Text));
                });
            }
        }
        /// <summary>Waits, letting the message loop run, until the condition holds (at most 20 s).</summary>
        private static async Task Until(Func<bool> condition)
        {
            // At most 200 tries of 100 ms each, which is 20 s; Task.Delay resumes on the UI
            // context, so the loop keeps pumping messages.
            for (int i = 0; i < 200 && !condition(); i++)
            {
                await Task.Delay(100);
            }
            // The condition is tested once more, so a timeout becomes an assertion failure rather
            // than a silent return.
            Assert.True(condition());
        }

        private static TreeNode Node(TreeView tree, string path)
        {
            // Matching is by path suffix, so the path must be long enough to pick out exactly one
            // node, or Single throws.
            return All(tree.Nodes).Single(n => Path_(n).EndsWith(path));
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            // Flattens the nodes depth-first, each parent before its children.
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
        }

        [Fact]
        public void OpeningAPieceFromTheTreesMenuMakesItTheActivePieceAndTheTreeFollows()
        {
            using (var server = new StandInServer())
            {
                OnUiThread(async app =>
                {
                    var source = new ConnectFormLogic().SetDataSources(new RoutingTable().FindDataSources()).Single(s => s.ProjectName == "Housing");
                    var pane = await ConnectedPane(source);
                    TreeView tree = Tree(pane);
                    TreeNode other = Node(tree, "/Housing/Housing 002");

                    // A right click on the collapsed piece gives it its menu; its one item opens it.
                    var click = typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    // The protected OnClick is invoked with a right button at a point 2 px inside
                    // the node, which is how the tree gives the node its menu.
                    click.Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, other.Bounds.X + 2, other.Bounds.Y + 2, 0) });
                    // The menu is expected to hold exactly one item.
                    ToolStripItem open = other.ContextMenuStrip.Items.Cast<ToolStripItem>().Single();
                    Assert.Equal("RL0296", open.Text);
                    // Raising ItemClicked on the strip runs the item's handler just as a real
                    // click would.
                    typeof(ToolStrip).GetMethod("OnItemClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(other.ContextMenuStrip, new object[] { new ToolStripItemClickedEventArgs(open) });

                    // The server's own record for the Housing module changes at once, before any
                    // notification reaches the pane.
                    Assert.Equal("Housing 002", server.Modules().Single(m => (string)m["project"] == "Housing")["piece"]);
                    // The tree is rebuilt on the notification, the new active piece bold and expanded.
                    await Until(() => All(tree.Nodes).Any(n => n.Text == "Housing 002" && n.NodeFont != null && n.NodeFont.Bold && n.IsExpanded)
                        && tree.SelectedNode == tree.Nodes[0]);
                    // A null NodeFont counts as not bold.
                    Assert.False(Node(tree, "/Housing/Housing 001").NodeFont?.Bold ?? false);
                    // The add-in's workbook context follows the same change.
                    Assert.Equal("Housing 002", ObmeVoApp.App.ActiveWorkbook.Context.ActivePiece.BaseName);
                });
            }
        }
        /// <summary>
        /// As with Tree, exactly one control with the name must exist under parent.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void ConnectingOffersTheRunningInstancesAndTakesTheOneChosen()
        {
            using (new StandInServer())
            {
                OnUiThread(async app =>
                {
                    var form = new ConnectForm();
                    form.SetLangModel(new PolyworksTaskPanelLangModel());
                    form.SetDataSources(new ConnectFormLogic().SetDataSources(new RoutingTable().FindDataSources()));
                    // Before the dialog opens, the first instance, Cover, is selected.
                    Assert.Equal("Gearbox - Cover", form.SelSource.InstanceName);

                    // ShowForm is modal; OnUiThread's timer hands it to the answer below, which
                    // picks index 1 and presses OK.
                    Assert.Equal(MiroRel.Controller.Forms.DialogResponse.OK, form.ShowForm());
                    ConnectSource chosen = form.SelSource;
                    Assert.Equal(new[] { "C:/Inspections/Gearbox.pwk", "Housing" }, new[] { chosen.WorkspaceFullPath, chosen.ProjectName });

                    var pane = await ConnectedPane(chosen);
                    // After connecting, the status label reads "RL0021 Gearbox - Housing" and
                    // connecting is disabled.
                    Assert.Equal("RL0021 Gearbox - Housing", Find<Label>(pane, "lblStatus").Text);
                    Assert.Equal("Housing", ObmeVoApp.App.ActiveWorkbook.Context.ActiveProject.Name);
                    Assert.False(Find<Button>(pane, "btnConnect").Enabled);
                }, dialog =>
                {
                    var list = Find<ListBox>(dialog, "lstSources");
                    list.SelectedIndex = 1;
                    Find<Button>(dialog, "btnOk").PerformClick();
                });
            }
        }

        [Fact]
        public void DisconnectingAsksThenStopsTheNotificationsAndResetsThePane()
        {
            using (var server = new StandInServer())
            {
                // The flag is read each time a dialog appears, so the first ShowForm is answered
                // No and the second Yes.
                bool yes = false;
                OnUiThread(async app =>
                {
                    var source = new ConnectFormLogic().SetDataSources(new RoutingTable().FindDataSources()).Single(s => s.ProjectName == "Housing");
                    var pane = await ConnectedPane(source);
                    var dialog = new DisconnectDialog();
                    dialog.SetLangModel(new PolyworksTaskPanelLangModel());
                    Assert.Equal(MiroRel.Controller.Forms.DialogResponse.NO, dialog.ShowForm());
                    yes = true;
                    Assert.Equal(MiroRel.Controller.Forms.DialogResponse.YES, dialog.ShowForm());

                    IReportWorkbook report = ObmeVoApp.App.ActiveWorkbook;
                    int refreshes = 0;
                    // Subscribed before disconnecting, so any refresh raised by a later
                    // notification would be counted.
                    report.OnRefreshTreeview += (s, e) => refreshes++;
                    await report.Disconnect();
                    // Disconnecting the workbook does not clear the pane; Reset does that
                    // separately.
                    pane.Reset();

                    Assert.Empty(Tree(pane).Nodes);
                    Assert.False(pane.Model.IsConnected);
                    Assert.Equal("RL0022", Find<Label>(pane, "lblStatus").Text);
                    Assert.True(Find<Button>(pane, "btnConnect").Enabled);
                    Assert.False(Find<Button>(pane, "btnDisconnect").Enabled);
                    // The project is saved through the COM object, which would trigger a
                    // notification if the workbook were still subscribed.
                    new PWInspectorCOM.InspectorCOM().Save(source.WorkspaceFullPath, "Housing");
                    // One second gives a notification time to arrive before the count is checked.
                    await Task.Delay(1000);
                    Assert.Equal(0, refreshes);
                }, dialog => Find<Button>(dialog, yes ? "btnYes" : "btnNo").PerformClick());
            }
        }

        [Fact]
        public void SelectingANodeShowsThePanelThatTakesIt()
        {
            using (new StandInServer())
            {
                OnUiThread(async app =>
                {
                    var source = new ConnectFormLogic().SetDataSources(new RoutingTable().FindDataSources()).Single(s => s.ProjectName == "Housing");
                    var pane = await ConnectedPane(source);
                    TreeView tree = Tree(pane);
                    var panels = Find<TabControl>(pane, "tabPanels");

                    // The suffix "Gearbox/Housing" matches only the project node, and its panel
                    // appears asynchronously.
                    tree.SelectedNode = Node(tree, "Gearbox/Housing");
                    await Until(() => panels.Visible);
                    Assert.IsType<ProjectProperties>(panels.SelectedTab.Controls[0]);
                    // Once the panels are visible, switching to the piece changes the tab at once.
                    tree.SelectedNode = Node(tree, "/Housing/Housing 001");
                    Assert.IsType<PieceProperties>(panels.SelectedTab.Controls[0]);
                    // Selecting the workspace node hides the panels.
                    tree.SelectedNode = Node(tree, "Gearbox - Housing/Gearbox");
                    Assert.False(panels.Visible);
                });
            }
        }

        [Fact]
        public void TheFontSizeChosenInThePaneAndThePaneWidthAreKeptInThePreferencesFile()
        {
            using (new StandInServer())
            {
                OnUiThread(async app =>
                {
                    var source = new ConnectFormLogic().SetDataSources(new RoutingTable().FindDataSources()).Single(s => s.ProjectName == "Housing");
                    var pane = await ConnectedPane(source);
                    // The size is set to 9 first, so the clicks start from a known value whatever
                    // earlier tests left behind.
                    pane.ApplyFontSize(9);

                    // One click takes the size from 9 to 11 and two more reach 13; each value is
                    // stored in the session preferences and applied to the tree and its node
                    // fonts.
                    Find<Button>(pane, "btnIncreaseFont").PerformClick();
                    Assert.Equal(11, MiroRel.Util.SessionManager.Preferences.FontSize);
                    Assert.Equal(11f, Tree(pane).Font.Size);
                    Assert.Equal(11f, Node(tree: Tree(pane), path: "/Housing/Housing 001").NodeFont.Size);
                    Find<Button>(pane, "btnIncreaseFont").PerformClick();
                    Find<Button>(pane, "btnIncreaseFont").PerformClick();
                    Assert.Equal(13, MiroRel.Util.SessionManager.Preferences.FontSize);

                    // The width argument is saved together with the current font size, as
                    // Boundaries.TaskPanelWidth.
                    MiroRel.Logic.IO.RLPreferencesHelper.SaveAllPreferences(420);
                    var saved = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(new MiroRel.Util.Config().PreferencesFilePath + "RLPreferences.json"));
                    Assert.Equal(13, (int)saved["FontSize"]);
                    Assert.Equal(420, (int)saved["Boundaries"]["TaskPanelWidth"]);
                    // The font size and width are put back to 9 and 350, so the preferences file
                    // keeps no values from this test.
                    pane.ApplyFontSize(9);
                    MiroRel.Logic.IO.RLPreferencesHelper.SaveAllPreferences(350);
                });
            }
        }
    }
}
