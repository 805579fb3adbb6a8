using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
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
    /// node selected in the tree and loaded from the workbook's connection to the stand-in (J7).
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class TaskPanePanelsTests
    {
        private const string Gearbox = "C:/Inspections/Gearbox.pwk";

        /// <summary>
        /// Runs the test on a thread with a WinForms message loop, as the pane runs in Excel: the
        /// panels marshal their updates to the thread that owns them.
        /// </summary>
        private static void OnUiThread(Func<Task> test)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                SynchronizationContext.Current.Post(async _ =>
                {
                    try { await test(); }
                    catch (Exception e) { failure = e; }
                    finally { Application.ExitThread(); }
                }, null);
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private static List<object> Column(Control panel, string grid, int column)
        {
            var dg = (DataGridView)panel.Controls.Find(grid, true).Single();
            return dg.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value).ToList();
        }

        private static List<string> DimensionControls(Control panel)
        {
            var dg = (DataGridView)panel.Controls.Find("dgDimensions", true).Single();
            return ((DataTable)dg.DataSource).DefaultView.Cast<DataRowView>()
                .Select(r => ((DimensionRow)r[ColNameDimension.InnerObject]).Dimension.Control).ToList();
        }

        [Fact]
        public void SelectingEachKindOfNodeShowsItsPanelWithTheServersValues()
        {
            using (var server = new StandInServer())
            {
                var app = new XlApplication();
                app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
                app.Workbooks.Add();
                OnUiThread(async () =>
                {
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
                    foreach (Control panel in new Control[] { projectPanel, piecePanel, new PieceTemplateProperties(), objectPanel, viewPanel, allControls, new ReportItemTableView(), new ReportItemSnapshotView() })
                    {
                        var page = new TabPage();
                        page.Controls.Add(panel);
                        tabs.TabPages.Add(page);
                    }
                    var form = new Form { Width = 800, Height = 600 };
                    form.Controls.Add(tabs);
                    form.Show();

                    Type managerType = typeof(IViewTreeDisplay).Assembly.GetType("MiroRel.UI.TaskPane.TreeViewPanelManager");
                    object manager = Activator.CreateInstance(managerType);
                    managerType.GetMethod("AddPanels").Invoke(manager, new object[] { tabs.TabPages });

                    // The context of a node, as the tree builds it from the node's parents.
                    Func<TreeNodeObj.TreeNodeType, string, string, Task<Control>> select = async (type, id, name) =>
                    {
                        var node = new TreeNodeObj { Type = type, Id = id, Name = name };
                        var ctx = new Context { Workspace = ws, WorkspaceName = "Gearbox", Project = p, ProjectName = "Housing" };
                        bool underTemplate = type == TreeNodeObj.TreeNodeType.PieceTemplate;
                        ctx.Piece = underTemplate ? template.Id : piece.Id;
                        ctx.PieceName = underTemplate ? template.Name : piece.PieceName;
                        if (type == TreeNodeObj.TreeNodeType.ControlView) { ctx.ControlView = id; ctx.ControlViewName = name; }
                        if (type == TreeNodeObj.TreeNodeType.Feature) { ctx.Feature = id; ctx.FeatureName = name; }
                        if (type == TreeNodeObj.TreeNodeType.ReportItemTable) { ctx.ReportItemTable = id; ctx.ReportItemTableName = name; }
                        var panel = (IViewTreeDisplay)managerType.GetMethod("FindPanelToDisplay").Invoke(manager, new object[] { node });
                        await panel.LoadDisplayAsync(node, ctx);
                        return panel.GetUserControl();
                    };

                    Assert.Same(projectPanel, await select(TreeNodeObj.TreeNodeType.Project, p, "Housing"));
                    Assert.Contains("Northwind Drives", Column(projectPanel, "dgProjectProperties", 1));
                    Assert.Same(piecePanel, await select(TreeNodeObj.TreeNodeType.Piece, piece.Id, piece.PieceName));
                    Assert.Contains("SN-1001", Column(piecePanel, "dgPieceProperties", 1));

                    Control templatePanel = await select(TreeNodeObj.TreeNodeType.PieceTemplate, template.Id, template.Name);
                    Assert.Equal(new object[] { "Housing Template" }, Column(templatePanel, "dgPieceTemplateProperties", 1));

                    Assert.Same(objectPanel, await select(TreeNodeObj.TreeNodeType.Feature, plane.Id, plane.Name));
                    Assert.Contains("Probed", Column(objectPanel, "dgObjectProperties", 1));
                    Assert.Contains("CustomProperties.Zone", Column(objectPanel, "dgObjectProperties", 2));
                    Assert.Equal(new[] { "Flatness" }, DimensionControls(objectPanel));

                    Assert.Same(viewPanel, await select(TreeNodeObj.TreeNodeType.ControlView, view.Id, view.Name));
                    Assert.Equal(new[] { "Flatness", "Diameter", "X" }, DimensionControls(viewPanel));
                    Assert.Same(allControls, await select(TreeNodeObj.TreeNodeType.Inspector, view.Id, "All controls"));
                    Assert.Contains("3D Dev", DimensionControls(allControls));

                    Control tablePanel = await select(TreeNodeObj.TreeNodeType.ReportItemTable, items[1].Id, "Summary Table");
                    Assert.Equal(new object[] { "Control", "Plane 1 Flatness", "Circle 1 Diameter", "Circle 1 X", "Point 1 3D Dev", "Distance 1 Length" }, Column(tablePanel, "dgReportTable", 0));
                    Control snapshotPanel = await select(TreeNodeObj.TreeNodeType.ReportItemSnapshot, items[0].Id, "Overview");
                    Assert.Equal(48, snapshotPanel.Controls.Find("pictureBox1", true).Cast<PictureBox>().Single().Image.Height);

                    form.Close();
                    await ObmeVoApp.App.ActiveWorkbook.Disconnect();
                });
                foreach (Microsoft.Office.Interop.Excel.Workbook wb in app.Workbooks)
                {
                    wb.Saved = true;
                }
                Assert.True(app.Quit());
            }
        }
    }
}
