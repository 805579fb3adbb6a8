/*
 * Tests the task pane's insert paths from start to finish. Connected loads the add-in into an
 * XlApplication and connects the active report workbook to project Housing on a StandInServer.
 * Each test then selects a cell and inserts a property, a range of dimensions or a snapshot. The
 * undo tests check RLUndoManager's stack of inserts: undoing cells and pictures, dropping the
 * inserts of a deleted sheet, and telling the user when a picture is already gone. Disposing
 * Connected marks every workbook saved, quits the application and stops the server.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Forms;
using MiroRel.Controller.Undo;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI;
using MiroRel.Logic.UI.Controls;
using MiroRel.Polyworks;
using PWInspector.Common.Models;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// Inserting formulas and snapshots from the panels' logic into the active sheet and
    /// undoing the last insert, in a workbook of the Excel stand-in connected to project
    /// Housing as the task pane connects it.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class InsertAndUndoTests
    {
        /// <summary>
        /// Used both to start the instance server and as the key under which the report source is
        /// registered on the workbook.
        /// </summary>
        private const string Gearbox = "C:/Inspections/Gearbox.pwk";

        /// <summary>
        /// Owns the server and application for one test; Start must be awaited before Report, Book
        /// or Sheet are used.
        /// </summary>
        private sealed class Connected : IDisposable
        {
            private readonly StandInServer server = new StandInServer();
            public readonly XlApplication App = new XlApplication();
            public IReportWorkbook Report;
            public Workbook Book;
            public Worksheet Sheet;
            /// <summary>
            /// Counts messages instead of showing them, so a test can assert whether the user was
            /// told something.
            /// </summary>
            public readonly ShownMessages Messages = new ShownMessages();

            public async Task<Connected> Start()
            {
                Book = App.Workbooks.Add();
                App.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
                // The report is the add-in's active workbook, which is the book added before the
                // add-in loaded.
                Report = ObmeVoApp.App.ActiveWorkbook;
                Sheet = Book.Worksheets[1];
                // As PolyworksTaskPanelController connects the active workbook; without the ribbon
                // (not built yet) the undo button's refresh fails and is logged.
                new RLUndoController(Report, null, Messages);
                DataSourceData source = await new RoutingTable().StartInstanceServer(Gearbox, "Housing");
                // After Connect, the context's workspace path and RegisterReportSource tie the
                // workbook to Gearbox with this connection's ids, project name and version.
                await Report.Connect(source.DataSource);
                Report.Context.ActiveWorkspace.FullPath = Gearbox;
                Report.RegisterReportSource(Gearbox, source.WorkspaceId, source.ProjectId, source.ProjectName, source.DataSource.GetVersion());
                return this;
            }

            /// <summary>The context the tree gives a panel for a node below the active piece; the
            /// panels build their logic on the active workbook, as here.</summary>
            public Context PieceContext() => Report.Context.Ctx;

            public void Dispose()
            {
                // Marked saved so that Quit does not run into unsaved changes.
                foreach (Workbook wb in App.Workbooks)
                {
                    wb.Saved = true;
                }
                App.Quit();
                server.Dispose();
            }
        }

        private sealed class ShownMessages : IPolyMessageBox
        {
            public int Count;
            public void Show(string text, string caption) { Count++; }
            public DialogResponse Show(string text, string caption, PolyMessageBoxButtons buttons) { Count++; return DialogResponse.OK; }
        }

        /// <summary>
        /// Points the piece context at Circle 1, whose id is found among the piece's objects, then
        /// loads that object's dimensions into a new grid.
        /// </summary>
        private static async Task<DimensionsGridObjLogic> CircleDimensions(Connected c)
        {
            Context ctx = c.PieceContext();
            ctx.Feature = (await c.Report.DataSource.GetMeasurementObjects(ctx.Workspace, ctx.Project, ctx.Piece)).Single(e => e.Name == "Circle 1").Id;
            ctx.FeatureName = "Circle 1";
            var grid = new DimensionsGridObjLogic();
            await grid.UpdateModel(ctx.Feature, ctx);
            return grid;
        }

        [Fact]
        public async Task APropertyIsInsertedIntoTheActiveCellByNamesWithItsValueAsFallback()
        {
            using (var c = await new Connected().Start())
            {
                var panel = new ProjectPropertiesLogic();
                await panel.RefreshModelAsync(c.PieceContext());
                c.Sheet.Range["B2"].Select();

                // BuildUdf names workspace, project and property, and InsertUDF writes the call at
                // the selected B2 with the current value, Housing, as fallback.
                await panel.InsertUDF(panel.BuildUdf("Name"));

                Range cell = c.Sheet.Range["B2"];
                Assert.Equal("=IFERROR(PW_ProjectProperty(\"Gearbox\",\"Housing\",\"Name\"),\"Housing\")", cell.Formula);
                Assert.Equal("Housing", cell.Value);
            }
        }

        [Fact]
        public async Task DimensionsAreInsertedAsATableOrTransposed()
        {
            using (var c = await new Connected().Start())
            {
                DimensionsGridObjLogic grid = await CircleDimensions(c);
                int meas = grid.Model.Columns.IndexOf("Meas");
                // One column index per inserted row: both rows take the Meas column.
                var rowsOfMeas = new int[,] { { meas }, { meas } };
                const string Call = "=IFERROR(PW_ControlPropertyFromObject(\"Gearbox\",\"Housing\",\"Housing 001\",\"Circle 1\",";

                c.Sheet.Range["A1"].Select();
                // Two grid rows of one column go down from A1; the transposed call lays the same
                // two across from D1, so D2 stays empty.
                await grid.InsertUDFRangeAsync(0, 0, 2, 1, rowsOfMeas, null);
                c.Sheet.Range["D1"].Select();
                await grid.InsertUDFRangeTransposedAsync(0, 0, 2, 1, rowsOfMeas, null);

                Assert.Equal(Call + "\"Diameter\",\"Meas\"),25.021)", c.Sheet.Range["A1"].Formula);
                Assert.StartsWith(Call + "\"X\",\"Meas\")", c.Sheet.Range["A2"].Formula);
                Assert.Equal(c.Sheet.Range["A1"].Formula, c.Sheet.Range["D1"].Formula);
                Assert.Equal(c.Sheet.Range["A2"].Formula, c.Sheet.Range["E1"].Formula);
                Assert.Equal("", c.Sheet.Range["D2"].Formula);
            }
        }

        [Fact]
        public async Task TheDimensionsTableSortsNumbersAsNumbersAndInsertsFromTheRowsAsShown()
        {
            using (var c = await new Connected().Start())
            {
                DimensionsGridObjLogic grid = await CircleDimensions(c);
                string Shown() => string.Join(",", grid.Model.DefaultView.Cast<System.Data.DataRowView>().Select(r => r["Control"]));

                // This call puts the larger Meas first: X with 119.97 before Diameter with 25.021,
                // the reverse of a text comparison, where 2 sorts after 1.
                grid.SortAsNumber(false, "Meas");
                Assert.Equal("X,Diameter", Shown());
                // Sort(null) returns to the server order, Diameter then X.
                grid.Sort(null);
                Assert.Equal("Diameter,X", Shown());
                // The filter text 119 leaves only the X row shown.
                grid.SetModelFilter("119");
                Assert.Equal("X", Shown());

                c.Sheet.Range["A1"].Select();
                // Row 0 refers to the filtered view, so the insert writes X's Meas with 119.97,
                // not Diameter.
                await grid.InsertUDFRangeAsync(0, 0, 1, 1, new int[,] { { grid.Model.Columns.IndexOf("Meas") } }, null);
                Assert.Contains("\"Circle 1\",\"X\",\"Meas\"),119.97)", (string)c.Sheet.Range["A1"].Formula);
            }
        }

        [Fact]
        public async Task ASnapshotIsPlacedNamedAndRecordedAndAnUpdateOfAMissingImageGivesThePlaceholder()
        {
            using (var c = await new Connected().Start())
            {
                Context ctx = c.PieceContext();
                // The snapshot is looked up by name among the piece's report items, so the context
                // carries both its id and its name.
                ctx.ReportItemSnapshot = (await c.Report.DataSource.GetReportItemSnapshots(ctx.Workspace, ctx.Project, ctx.Piece, QueryFilters.ByName("Overview"))).Single().Id;
                ctx.ReportItemSnapshotName = "Overview";
                c.Sheet.Range["C3"].Select();

                // PWSnap starts with an empty id; the insert gives it one that starts with PWSNAP_
                // and the report item id, names the picture with it and adds the snap to ListSnap.
                await new ReportItemSnapshotLogic().InsertNewImageAsync(new PWSnap(string.Empty, ctx, false));

                var picture = (XlPicture)((Pictures)c.Sheet.Pictures()).Item(1);
                PWSnap snap = c.Report.ListSnap.Single();
                Assert.Equal(snap.Id, picture.Name);
                Assert.StartsWith("PWSNAP_" + ctx.ReportItemSnapshot + "_", snap.Id);
                // The picture's top is aligned with C3, and its longer side is scaled to 250.
                Assert.Equal((double)c.Sheet.Range["C3"].Top, picture.Top);
                Assert.Equal(250, Math.Max(picture.Width, picture.Height));

                // The report item is renamed in the application.
                snap.Context.ReportItemSnapshotName = "Overview (old)";
                // The update works from the current selection, so the picture is selected first.
                picture.Select();
                await c.Report.UpdateSelectedSnapshotsAsync();

                // The renamed item's image is missing, so the picture keeps its name but its image
                // becomes the 320 by 240 placeholder.
                picture = (XlPicture)((Pictures)c.Sheet.Pictures()).Item(1);
                Assert.Equal(snap.Id, picture.Name);
                using (var image = new Bitmap(new MemoryStream(picture.Image)))
                {
                    Assert.Equal(new Size(320, 240), image.Size);
                }
            }
        }

        [Fact]
        public async Task UndoRestoresTheCellsOrRemovesThePictureOfTheLastInsert()
        {
            using (var c = await new Connected().Start())
            {
                IReportWorkbook report = c.Report;
                // The stack is empty after connecting, and each insert pushes one entry.
                Assert.Equal(0, report.RLUndoManager.GetStackSize());
                c.Sheet.Range["A1"].Value = "kept";
                c.Sheet.Range["A1"].Select();
                // The range insert overwrites A1, which held kept, and A2; its entry records what
                // those cells held.
                await (await CircleDimensions(c)).InsertUDFRangeAsync(0, 0, 2, 1, new int[,] { { 5 }, { 5 } }, null);
                Context ctx = c.PieceContext();
                ctx.ReportItemSnapshotName = "Overview";
                await new ReportItemSnapshotLogic().InsertNewImageAsync(new PWSnap(string.Empty, ctx, false));
                Assert.Equal(2, report.RLUndoManager.GetStackSize());

                // Undo runs last in, first out: the picture is removed first, then the two cells
                // get back kept and an empty formula.
                report.RLUndoManager.UndoLastInsert();
                Assert.Equal(0, ((Pictures)c.Sheet.Pictures()).Count);
                report.RLUndoManager.UndoLastInsert();

                Assert.Equal("kept", c.Sheet.Range["A1"].Formula);
                Assert.Equal("", c.Sheet.Range["A2"].Formula);
                Assert.Equal(0, report.RLUndoManager.GetStackSize());
                // No message was shown, so both undos found what they had recorded.
                Assert.Equal(0, c.Messages.Count);
            }
        }

        [Fact]
        public async Task AfterASheetIsDeletedUndoSkipsItsInserts()
        {
            using (var c = await new Connected().Start())
            {
                IReportWorkbook report = c.Report;
                var panel = new ProjectPropertiesLogic();
                await panel.RefreshModelAsync(c.PieceContext());
                c.Sheet.Range["A1"].Select();
                await panel.InsertUDF(panel.BuildUdf("Name"));
                Worksheet other = c.Book.Worksheets.Add(After: c.Sheet);
                other.Range["A1"].Select();
                await panel.InsertUDF(panel.BuildUdf("Name"));
                Assert.Equal(2, report.RLUndoManager.GetStackSize());

                // Deleting the sheet drops its entry from the stack at once, so the next undo
                // reaches the insert on the first sheet.
                other.Delete();

                Assert.Equal(1, report.RLUndoManager.GetStackSize());
                report.RLUndoManager.UndoLastInsert();
                Assert.Equal("", c.Sheet.Range["A1"].Formula);
            }
        }

        [Fact]
        public async Task UndoOfASnapshotWhosePictureIsGoneTellsTheUser()
        {
            using (var c = await new Connected().Start())
            {
                Context ctx = c.PieceContext();
                ctx.ReportItemSnapshotName = "Overview";
                await new ReportItemSnapshotLogic().InsertNewImageAsync(new PWSnap(string.Empty, ctx, false));
                ((Picture)((Pictures)c.Sheet.Pictures()).Item(1)).Delete();

                // The picture was deleted by hand, so undo shows one message and still pops the
                // entry.
                c.Report.RLUndoManager.UndoLastInsert();

                Assert.Equal(1, c.Messages.Count);
                Assert.Equal(0, c.Report.RLUndoManager.GetStackSize());
            }
        }
    }
}
