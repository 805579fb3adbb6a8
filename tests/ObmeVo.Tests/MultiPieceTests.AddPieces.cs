/*
 * Exercises the four multi-piece report flows: a new workbook per piece, a copied sheet per piece,
 * cells filled in a chosen direction, and the same cells on every sheet. Each test connects a
 * workbook to a StandInServer and writes Housing 001 formulas. It then opens the flow through
 * OpenFromRibbon, waits for the form, picks Housing 002 from the grid and presses the action
 * button. The form's Close button becoming visible marks completion. The new cells are then
 * compared with Written for Housing 002, and the server must be back on Housing 001 with its
 * project saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Ribbon;
using MiroRel.Logic.Core;
using MiroRel.Ribbon.Polyworks;
using MiroRel.UI.Forms;
using MiroRel.UI.Forms.AddPieces;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The four kinds of "Add pieces", opened through the ribbon's multi-piece controller and
    /// the controllers factory.
    /// </summary>
    public partial class MultiPieceTests
    {
        /// <summary>
        /// The ribbon's multi-piece controller as the ribbon creates it, after the checks its
        /// buttons make: the application saved and stable, Excel not editing a cell.
        /// </summary>
        private static async Task OpenFromRibbon(Func<RibbonMultiPieceController, Task> open)
        {
            var ribbon = new RibbonMultiPieceController(new ControllersFactory(), new PolyMessageBox());
            // The workbook must need no saving before a multi-piece flow may open.
            Assert.False(ribbon.ShouldSaveInspector());
            // open runs inside HandleMultipiecesError, so an exception from it reaches the
            // ribbon's own handling rather than the test.
            await ribbon.HandleMultipiecesError(() => open(ribbon), () => false, () => { }, "multi-piece test");
        }

        /// <summary>Ends with the instance's original piece active and its project saved.</summary>
        private static void AssertOriginalPieceActiveAndSaved(StandInServer server)
        {
            // The first module whose project is Housing must again have Housing 001 as its piece
            // and be saved, after every piece has been visited.
            var module = server.Modules().First(e => (string)e["project"] == "Housing");
            Assert.Equal("Housing 001", (string)module["piece"]);
            Assert.True((bool)module["saved"]);
        }

        /// <summary>
        /// Convert.ToString turns an empty cell into an empty string rather than null.
        /// </summary>
        private static string[] Rows(DataGridView grid, int column) => grid.Rows.Cast<DataGridViewRow>().Select(e => Convert.ToString(e.Cells[column].Value)).ToArray();

        [Fact]
        public void AddPiecesCreatesANewWorkbookPerPieceSavedBesideTheSource()
        {
            using (var server = new StandInServer())
            {
                OnExcelThread(async app =>
                {
                    IReportWorkbook report = await ConnectedWorkbook(app);
                    Worksheet sheet = report.Workbook.Worksheets[1];
                    sheet.Cells[1, 1].Formula = PieceProperty("Housing 001");
                    // A new folder holds only the source, so the created workbook can be found by
                    // name prefix alone.
                    string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                    Directory.CreateDirectory(folder);
                    report.Workbook.SaveAs(Path.Combine(folder, "Source.xlsx"));

                    await OpenFromRibbon(e => e.OpenMultipiecesWorkbookReport());
                    var form = await Open<MultiPieceReportWorkbookForm>();
                    var grid = Control<DataGridView>(form, "dgNewWorkbooks");
                    // Column 1 lists the candidate pieces; only Housing 002 is offered, not the
                    // source piece Housing 001.
                    Assert.Equal(new[] { "Housing 002" }, Rows(grid, 1));
                    // Column 2 holds the name of the new workbook, which becomes the start of its
                    // file name.
                    grid.Rows[0].Cells[2].Value = "Housing 002 book";
                    Control<Button>(form, "btnCreateWorkbooks").PerformClick();
                    await Until(() => Control<Button>(form, "btnClose").Visible);

                    // Single fails the test unless exactly one file in the folder starts with the
                    // typed name.
                    string created = Directory.GetFiles(folder).Single(e => Path.GetFileName(e).StartsWith("Housing 002 book"));
                    Workbook copy = ((XlWorkbooks)app.Workbooks).Open(created);
                    Assert.Equal(Written("Housing 002"), ((Worksheet)copy.Worksheets[1]).Cells[1, 1].Formula);
                    AssertOriginalPieceActiveAndSaved(server);
                    form.Close();
                });
            }
        }

        [Fact]
        public void AddPiecesCopiesTheSourceSheetIntoANewSheetPerPiece()
        {
            using (var server = new StandInServer())
            {
                OnExcelThread(async app =>
                {
                    IReportWorkbook report = await ConnectedWorkbook(app);
                    Worksheet sheet = report.Workbook.Worksheets[1];
                    // Three formulas on one sheet, so the copy must rewrite each of them for the
                    // new piece.
                    sheet.Cells[2, 2].Formula = PieceProperty("Housing 001");
                    sheet.Cells[3, 2].Formula = "=PW_ControlPropertyFromObject(\"Gearbox\",\"Housing\",\"Housing 001\",\"Plane 1\",\"Flatness\",\"Dev.Value\")";
                    sheet.Cells[4, 2].Formula = "=PW_ControlPropertyFromObject(\"Gearbox\",\"Housing\",\"Housing 001\",\"Circle 1\",\"Diameter\",\"Meas\")";

                    await OpenFromRibbon(e => e.OpenMultipiecesSheetsReport());
                    var form = await Open<MultiPieceReportSheetsForm>();
                    var grid = Control<DataGridView>(form, "dgNewSheets");
                    Assert.Equal(new[] { "Housing 002" }, Rows(grid, 1));
                    Control<Button>(form, "btnAddSheets").PerformClick();
                    await Until(() => Control<Button>(form, "btnClose").Visible);

                    // Column 2 of the grid holds the name given to the new sheet.
                    Worksheet added = report.Workbook.Worksheets.Cast<Worksheet>().Single(e => e.Name == Rows(grid, 2)[0]);
                    Assert.Equal(Written("Housing 002"), added.Cells[2, 2].Formula);
                    Assert.Equal(PieceProperty("Housing 001"), sheet.Cells[2, 2].Formula);
                    // The copy shows Housing 002's own values and has a sheet id of its own.
                    Assert.Equal(new object[] { "Housing 002", 0.031, 24.938 }, new[] { added.Cells[2, 2].Value, added.Cells[3, 2].Value, added.Cells[4, 2].Value });
                    // Each sheet's PolyworksSheetId custom property must match the Id of its
                    // report sheet, and the copy must not inherit the source's id.
                    string[] ids = new[] { sheet, added }.Select(s => (string)s.CustomProperties.Cast<CustomProperty>().Single(p => p.Name == "PolyworksSheetId").Value).ToArray();
                    Assert.Equal(ids, new[] { sheet, added }.Select(s => report.Sheets.Single(e => e.Worksheet == s).Id));
                    Assert.NotEqual(ids[0], ids[1]);
                    AssertOriginalPieceActiveAndSaved(server);
                    form.Close();
                });
            }
        }

        [Fact]
        public void AddPiecesFillsTheChosenCellsForEachPieceInTheChosenDirection()
        {
            using (var server = new StandInServer())
            {
                OnExcelThread(async app =>
                {
                    IReportWorkbook report = await ConnectedWorkbook(app);
                    Worksheet sheet = report.Workbook.Worksheets[1];
                    sheet.Cells[1, 1].Formula = PieceProperty("Housing 001");
                    sheet.Cells[2, 1].Formula = PieceProperty("Housing 001");
                    // The selection, A1:A2, tells the form which cells to repeat for each piece.
                    sheet.Range["A1:A2"].Select();

                    // OpenMultipiecesReport is synchronous, so it is wrapped to return a completed
                    // task.
                    await OpenFromRibbon(e => { e.OpenMultipiecesReport(); return Task.CompletedTask; });
                    var form = await Open<MultiPieceReportForm>();
                    var grid = Control<DataGridView>(form, "dgNewPieces");
                    Assert.Equal(new[] { "Housing 002" }, Rows(grid, 1));
                    Control<Button>(form, "btnInsertDirectionByRow").PerformClick();
                    Control<Button>(form, "btnAddCells").PerformClick();
                    await Until(() => Control<Button>(form, "btnClose").Visible);

                    // By row, the one new piece's copies go just below the selection: rows 1–2 are
                    // copied to rows 3–4 of column A.
                    Assert.Equal(Written("Housing 002"), sheet.Cells[3, 1].Formula);
                    Assert.Equal(Written("Housing 002"), sheet.Cells[4, 1].Formula);
                    AssertOriginalPieceActiveAndSaved(server);
                    form.Close();
                });
            }
        }

        [Fact]
        public void AddPiecesFillsTheSameCellsOnEverySheetForEachPiece()
        {
            using (var server = new StandInServer())
            {
                OnExcelThread(async app =>
                {
                    IReportWorkbook report = await ConnectedWorkbook(app);
                    Worksheet first = report.Workbook.Worksheets[1];
                    // A second sheet whose formula is in a different cell, B3, checks that each
                    // sheet is filled relative to its own source cell.
                    Worksheet second = report.Workbook.Worksheets.Add(After: first);
                    first.Cells[1, 1].Formula = PieceProperty("Housing 001");
                    second.Cells[3, 2].Formula = PieceProperty("Housing 001");

                    await OpenFromRibbon(async e =>
                    {
                        Assert.True(e.ValidateMultipiecesAcrossSheetsReport());
                        await e.OpenMultipiecesAcrossSheetsReport();
                    });
                    var form = await Open<MultiPieceReportAcrossSheetsForm>();
                    var grid = Control<DataGridView>(form, "dgNewPieces");
                    // The grid fills after the form opens, so the test waits for the single
                    // Housing 002 row.
                    await Until(() => grid.RowCount == 1);
                    Assert.Equal(new[] { "Housing 002" }, Rows(grid, 1));
                    Control<RadioButton>(form, "rbBelow").Checked = true;
                    Control<Button>(form, "btnAddPieces").PerformClick();
                    await Until(() => Control<Button>(form, "btnClose").Visible);

                    // With Below chosen, each sheet gets the new piece one row beneath its source
                    // cell: A1 to A2 on the first sheet and B3 to B4 on the second.
                    Assert.Equal(Written("Housing 002"), first.Cells[2, 1].Formula);
                    Assert.Equal(Written("Housing 002"), second.Cells[4, 2].Formula);
                    AssertOriginalPieceActiveAndSaved(server);
                    form.Close();
                });
            }
        }
    }
}
