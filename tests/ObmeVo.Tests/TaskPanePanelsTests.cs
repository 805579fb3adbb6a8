using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExcelStandIn;
using LanroVel.Inspector;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.Polyworks;
using MiroRel.UI.Controls;
using MiroRel.UI.TaskPane;
using PWInspector.Common.Models;
using Xunit;
using ReportItemTableView = MiroRel.UI.TaskPane.ReportItemTable;
using ReportItemSnapshotView = MiroRel.UI.TaskPane.ReportItemSnapshot;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The task pane's detail panels, each on its tab page, picked by TreeViewPanelManager for the
    /// node selected in the tree and loaded from the workbook's connection to the stand-in.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class TaskPanePanelsTests
    {
        /// <summary>
        /// Workspace path given to the routing table in the two tests that connect.
        /// </summary>
        private const string Gearbox = "C:/Inspections/Gearbox.pwk";

        /// <summary>
        /// WinForms on Mono takes one thread with windows per process (its synchronization context
        /// posts through a control of the first such thread): these tests run on the one the
        /// task-pane tests keep.
        /// </summary>
        private static Lazy<SynchronizationContext> UiContext => TaskPaneTests.UiContext;

        /// <summary>
        /// Runs the test on that thread, in a window, as the pane runs in Excel (the panels
        /// marshal their updates to the thread that owns them); the Excel stand-in with the
        /// add-in loaded is attached to the window.
        /// </summary>
        private static void InWindow(Func<XlApplication, Form, Task> test)
        {
            // Written inside the posted callback and read only after done is set, which orders the
            // write before the read.
            Exception failure = null;
            var done = new ManualResetEventSlim();
            // Post queues the async lambda on the UI thread and returns at once; the test thread
            // then blocks on done, because an async void delegate gives no task to wait on.
            UiContext.Value.Post(async _ =>
            {
                var window = new Form { Width = 800, Height = 600, ShowInTaskbar = false };
                // Shown so the panels added to it get window handles on this thread, which their
                // marshalled updates need.
                window.Show();
                var app = new XlApplication();
                try
                {
                    app.AttachWindow(SynchronizationContext.Current, window.Handle);
                    // A workbook is added before the add-in loads, so ObmeVoApp.App.ActiveWorkbook
                    // has a workbook for the tests to connect.
                    app.Workbooks.Add();
                    app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
                    await test(app, window);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    // Runs even when the test fails, so Quit is not held up by unsaved workbooks
                    // and the window does not stay open on the shared thread.
                    foreach (Microsoft.Office.Interop.Excel.Workbook wb in app.Workbooks)
                    {
                        wb.Saved = true;
                    }
                    app.Quit();
                    window.Close();
                    done.Set();
                }
            }, null);
            // A two-minute bound: a hung test fails here instead of blocking the whole run.
            Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "the UI thread did not finish");
            if (failure != null)
            {
                // Rethrows on the test thread and keeps the stack trace from the UI thread.
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        private static List<object> Column(Control panel, string grid, int column)
        {
            // Finds the named grid anywhere inside the panel; Single fails when the name is
            // missing or repeated.
            var dg = (DataGridView)panel.Controls.Find(grid, true).Single();
            return dg.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value).ToList();
        }

        private static List<string> DimensionControls(Control panel)
        {
            var dg = (DataGridView)panel.Controls.Find("dgDimensions", true).Single();
            // Reads the control name of each dimension in the view's current order through the
            // DimensionRow object stored in each row, rather than the displayed cell text.
            return ((DataTable)dg.DataSource).DefaultView.Cast<DataRowView>()
                .Select(r => ((DimensionRow)r[ColNameDimension.InnerObject]).Dimension.Control).ToList();
        }

        [Fact]
        public void SelectingEachKindOfNodeShowsItsPanelWithTheServersValues()
        {
            using (var server = new StandInServer())
            {
                InWindow(async (app, window) =>
                {
                    // Ids of the workspace, project, active piece, its single template, first
                    // measurement object, single control view and report items are all read from
                    // the data source to build the node contexts below.
                    DataSourceData data = await new RoutingTable().StartInstanceServer(Gearbox, "Housing");
                    IPolyworksDataSource ds = data.DataSource;
                    await ObmeVoApp.App.ActiveWorkbook.Connect(ds);
                    string ws = data.WorkspaceId, p = data.ProjectId;
                    var piece = (Piece)await ds.GetActivePiece(ws, p);
                    PieceTemplate template = (await ds.GetPieceTemplates(ws, p)).Single();
                    MeasurementObject plane = (await ds.GetMeasurementObjects(ws, p, piece.Id)).First();
                    ControlView view = (await ds.GetControlViews(ws, p, piece.Id)).Single();
                    List<ReportItem> items = await ds.GetReportItems(ws, p, piece.Id);

                    var langModel = new PolyworksTaskPanelLangModel();
                    var projectPanel = new ProjectProperties();
                    var piecePanel = new PieceProperties();
                    var allControls = new DimensionsGrid();
                    var viewPanel = new ControlViewDimensions();
                    var objectPanel = new ObjectProperties();
                    projectPanel.SetLangModel(langModel);
                    piecePanel.SetLangModel(langModel);
                    allControls.SetLangModel(langModel);
                    viewPanel.SetLangModel(langModel);
                    objectPanel.SetLangModel(langModel);
                    var tabs = new TabControl { Dock = DockStyle.Fill };
                    // Each panel gets its own tab page in this order; AddPanels then hands the
                    // pages to the manager, which chooses among them.
                    foreach (Control panel in new Control[] { projectPanel, piecePanel, new PieceTemplateProperties(), objectPanel, viewPanel, allControls, new ReportItemTableView(), new ReportItemSnapshotView() })
                    {
                        var page = new TabPage();
                        page.Controls.Add(panel);
                        tabs.TabPages.Add(page);
                    }
                    window.Controls.Add(tabs);

                    // The manager type is looked up by name in the assembly that defines
                    // IViewTreeDisplay, and its methods are invoked through reflection.
                    Type managerType = typeof(IViewTreeDisplay).Assembly.GetType("MiroRel.UI.TaskPane.TreeViewPanelManager");
                    object manager = Activator.CreateInstance(managerType);
                    managerType.GetMethod("AddPanels").Invoke(manager, new object[] { tabs.TabPages });

                    // The context of a node, as the tree builds it from the node's parents.
                    Func<TreeNodeObj.TreeNodeType, string, string, Task<Control>> select = async (type, id, name) =>
                    {
                        var node = new TreeNodeObj { Type = type, Id = id, Name = name };
                        var ctx = new Context { Workspace = ws, WorkspaceName = "Gearbox", Project = p, ProjectName = "Housing" };
                        // A template node's context carries the template as its piece; every other
                        // node carries the active piece.
                        bool underTemplate = type == TreeNodeObj.TreeNodeType.PieceTemplate;
                        ctx.Piece = underTemplate ? template.Id : piece.Id;
                        ctx.PieceName = underTemplate ? template.Name : piece.PieceName;
                        // Beyond the piece, only the node's own level is filled in, for view,
                        // feature and table nodes.
                        if (type == TreeNodeObj.TreeNodeType.ControlView) { ctx.ControlView = id; ctx.ControlViewName = name; }
                        if (type == TreeNodeObj.TreeNodeType.Feature) { ctx.Feature = id; ctx.FeatureName = name; }
                        if (type == TreeNodeObj.TreeNodeType.ReportItemTable) { ctx.ReportItemTable = id; ctx.ReportItemTableName = name; }
                        // The manager picks the panel for the node; LoadDisplayAsync fills it from
                        // the connection using the context, and GetUserControl returns the control
                        // that the asserts compare.
                        var panel = (IViewTreeDisplay)managerType.GetMethod("FindPanelToDisplay").Invoke(manager, new object[] { node });
                        await panel.LoadDisplayAsync(node, ctx);
                        return panel.GetUserControl();
                    };

                    // Same confirms the manager returned the very instance placed in a tab, not a
                    // new panel.
                    Assert.Same(projectPanel, await select(TreeNodeObj.TreeNodeType.Project, p, "Housing"));
                    Assert.Contains("Northwind Drives", Column(projectPanel, "dgProjectProperties", 1));
                    Assert.Same(piecePanel, await select(TreeNodeObj.TreeNodeType.Piece, piece.Id, piece.PieceName));
                    Assert.Contains("SN-1001", Column(piecePanel, "dgPieceProperties", 1));

                    Control templatePanel = await select(TreeNodeObj.TreeNodeType.PieceTemplate, template.Id, template.Name);
                    Assert.Equal(new object[] { "Housing Template" }, Column(templatePanel, "dgPieceTemplateProperties", 1));

                    Assert.Same(objectPanel, await select(TreeNodeObj.TreeNodeType.Feature, plane.Id, plane.Name));
                    Assert.Contains("Probed", Column(objectPanel, "dgObjectProperties", 1));
                    // Column 2 of the object properties lists the zone custom property by its
                    // CustomProperties path.
                    Assert.Contains("CustomProperties.Zone", Column(objectPanel, "dgObjectProperties", 2));
                    // The feature panel lists only the plane's own dimension, while the view panel
                    // below lists the view's three dimensions in order.
                    Assert.Equal(new[] { "Flatness" }, DimensionControls(objectPanel));

                    Assert.Same(viewPanel, await select(TreeNodeObj.TreeNodeType.ControlView, view.Id, view.Name));
                    Assert.Equal(new[] { "Flatness", "Diameter", "X" }, DimensionControls(viewPanel));
                    // The Inspector node, which reuses the view's id here, shows the grid of all
                    // controls, including 3D Dev, which is not among the view's dimensions.
                    Assert.Same(allControls, await select(TreeNodeObj.TreeNodeType.Inspector, view.Id, "All controls"));
                    Assert.Contains("3D Dev", DimensionControls(allControls));

                    Control tablePanel = await select(TreeNodeObj.TreeNodeType.ReportItemTable, items[1].Id, "Summary Table");
                    // items[1] is the summary table: its first column starts with the header text
                    // Control, followed by one row per dimension.
                    Assert.Equal(new object[] { "Control", "Plane 1 Flatness", "Circle 1 Diameter", "Circle 1 X", "Point 1 3D Dev", "Distance 1 Length" }, Column(tablePanel, "dgReportTable", 0));
                    Control snapshotPanel = await select(TreeNodeObj.TreeNodeType.ReportItemSnapshot, items[0].Id, "Overview");
                    // The snapshot's image must already be in the picture box once
                    // LoadDisplayAsync has completed.
                    Assert.Equal(48, snapshotPanel.Controls.Find("pictureBox1", true).Cast<PictureBox>().Single().Image.Height);

                    // Disconnects before the window closes, so the connection does not outlive the
                    // test.
                    await ObmeVoApp.App.ActiveWorkbook.Disconnect();
                });
            }
        }

        [Fact]
        public void ABlockSelectedInADimensionsGridIsInsertedAtTheActiveCellWithoutItsHiddenColumns()
        {
            using (new StandInServer())
            {
                InWindow(async (app, window) =>
                {
                    DataSourceData data = await new RoutingTable().StartInstanceServer(Gearbox, "Housing");
                    await ObmeVoApp.App.ActiveWorkbook.Connect(data.DataSource);
                    var piece = (Piece)await data.DataSource.GetActivePiece(data.WorkspaceId, data.ProjectId);
                    ControlView view = (await data.DataSource.GetControlViews(data.WorkspaceId, data.ProjectId, piece.Id)).Single();
                    var panel = new ControlViewDimensions();
                    panel.SetLangModel(new PolyworksTaskPanelLangModel());
                    window.Controls.Add(panel);
                    var ctx = new Context { Workspace = data.WorkspaceId, WorkspaceName = "Gearbox", Project = data.ProjectId, ProjectName = "Housing",
                        Piece = piece.Id, PieceName = piece.PieceName, ControlView = view.Id, ControlViewName = view.Name };
                    await panel.LoadDisplayAsync(new TreeNodeObj { Type = TreeNodeObj.TreeNodeType.ControlView, Id = view.Id, Name = view.Name }, ctx);

                    // The view panel hosts a DimensionsGrid; the selection is made in the
                    // DataGridView inside it.
                    var grid = (DimensionsGrid)panel.Controls.Find("DimensionsGrid", true).Single();
                    var dg = (DataGridView)grid.Controls.Find("dgDimensions", true).Single();
                    // Columns are found by bound property, so the selection does not depend on
                    // column order.
                    DataGridViewColumn control = dg.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "Control");
                    DataGridViewColumn meas = dg.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "Meas");
                    // The nominal column is hidden before inserting; hidden columns must not take
                    // a column in the sheet.
                    dg.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "Nom").Visible = false;
                    // Starts from an empty selection, so only the cells chosen below count.
                    dg.ClearSelection();
                    // Rows 1 and 2 are the view's Diameter and X dimensions, as the formulas below
                    // show; two cells each form a 2 by 2 block.
                    foreach (int row in new[] { 1, 2 })
                    {
                        dg[control.Index, row].Selected = true;
                        dg[meas.Index, row].Selected = true;
                    }
                    // Insert writes the block at the active cell, A1 of the new sheet here: each
                    // selected row becomes a sheet row and each selected column a sheet column.
                    await grid.Insert();

                    var sheet = (Microsoft.Office.Interop.Excel.Worksheet)app.ActiveSheet;
                    // C1 and A3 lie just past the block; both must stay empty, which shows no
                    // third column for the hidden one and no extra row.
                    string[] formulas = new[] { "A1", "B1", "A2", "B2", "C1", "A3" }.Select(a => (string)sheet.Range[a].Formula).ToArray();
                    Assert.Contains("\"Front View\",\"Circle 1\",\"Diameter\",\"Control\"", formulas[0]);
                    Assert.Contains("\"Diameter\",\"Meas\"", formulas[1]);
                    Assert.Contains("\"Circle 1\",\"X\",\"Control\"", formulas[2]);
                    Assert.Contains("\"X\",\"Meas\"", formulas[3]);
                    Assert.Equal(new[] { "", "" }, formulas.Skip(4));
                    await ObmeVoApp.App.ActiveWorkbook.Disconnect();
                });
            }
        }

        [Fact]
        public void ASortedColumnOfNumbersIsLeftToThePanelLogicAnyOtherIsSortedByItsText()
        {
            InWindow((app, window) =>
            {
                var table = new DataTable();
                table.Columns.Add("Control");
                table.Columns.Add("Meas");
                table.Rows.Add("X", "119.97");
                table.Rows.Add("Diameter", "25.021");
                var grid = new DataGridView();
                window.Controls.Add(grid);
                grid.DataSource = table;
                var calls = new List<string>();
                // The callbacks record their calls instead of sorting anything, so the test sees
                // which sorts are delegated and with what arguments.
                var sorter = new MiroRel.Controller.Managers.DimensionsSortManager(grid,
                    asc => calls.Add("sort " + asc), () => table, (asc, column) => calls.Add("number " + asc + " " + column));

                // Column 1 holds numbers, so the descending sort goes to the number callback with
                // false and the column name Meas instead of the table view.
                sorter.SortColumn(1, SortOrder.Descending);
                // Column 0 holds text, so the table view sorts it; the glyph moves to column 0 and
                // is cleared from column 1.
                sorter.SortColumn(0, SortOrder.Ascending);
                Assert.Equal("[Control] ASC", table.DefaultView.Sort);
                Assert.Equal(SortOrder.Ascending, grid.Columns[0].HeaderCell.SortGlyphDirection);
                Assert.Equal(SortOrder.None, grid.Columns[1].HeaderCell.SortGlyphDirection);
                // Clearing the order calls the first callback, whose argument adds no text to the
                // record.
                sorter.SortColumn(0, SortOrder.None);

                Assert.Equal(new[] { "number False Meas", "sort " }, calls);
                // A completed task, since this test has nothing to await.
                return Task.FromResult(0);
            });
        }
    }
}
