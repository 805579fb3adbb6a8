using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using ExcelDna.Integration;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The worksheet functions PW_* typed into cells of the Excel stand-in, the add-in loaded from its
    /// .dna file and the workbook connected as the task pane connects it.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class WorksheetFunctionsTests
    {
        /// <summary>
        /// Both formulas are reused across tests; the piece formula reads a user property, and the
        /// object formula reads the label of Plane 1.
        /// </summary>
        private const string Piece = "PW_PieceProperty(\"Gearbox\",\"Housing\",\"Housing 001\",\"UserProperties.Serial number\")";
        private const string Object = "PW_ObjectProperty(\"Gearbox\",\"Housing\",\"Housing 001\",\"Plane 1\",\"Datum Label\")";

        private static XlApplication StartExcelWithAddIn()
        {
            var app = new XlApplication();
            app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
            return app;
        }

        /// <summary>What the pane's controller does with the instance chosen in its connect form.</summary>
        private static async Task Connect(Workbook book)
        {
            // The workspace path and project match the source that the task pane tests pick for
            // Housing.
            var source = await new RoutingTable().StartInstanceServer("C:/Inspections/Gearbox.pwk", "Housing");
            // FindWorkbook returns the add-in's workbook object for the interop workbook, and that
            // object holds the connection.
            await ObmeVoApp.App.FindWorkbook(book).Connect(source.DataSource);
        }

        private static void QuitUnchanged(XlApplication app)
        {
            foreach (Workbook wb in app.Workbooks)
            {
                wb.Saved = true;
            }
            // Quit is asserted to succeed because every workbook has just been marked saved.
            Assert.True(app.Quit());
        }

        /// <summary>
        /// Polls every 100 ms for up to 15 s and returns the value whether or not it changed, so
        /// the caller's assertion reports a timeout as a wrong value.
        /// </summary>
        private static async Task<object> ValueOnceChanged(Range cell, object from)
        {
            var time = Stopwatch.StartNew();
            while (Equals(cell.Value, from) && time.ElapsedMilliseconds < 15000)
            {
                await Task.Delay(100);
            }
            return cell.Value;
        }

        [Fact]
        public async Task EachFunctionShowsItsValueAndAChangeSavedInTheApplication()
        {
            using (var server = new StandInServer())
            {
                var app = StartExcelWithAddIn();
                Workbook book = app.Workbooks.Add();
                await Connect(book);
                Range cells = ((Worksheet)book.Worksheets[1]).Cells;

                cells[1, 1].Formula = "=PW_ProjectProperty(\"Gearbox\",\"Housing\",\"PartNumber\")";
                cells[2, 1].Formula = "=" + Piece;
                cells[3, 1].Formula = "=" + Object;
                cells[4, 1].Formula = "=PW_ControlPropertyFromObject(\"Gearbox\",\"Housing\",\"Housing 001\",\"Circle 1\",\"Diameter\",\"Meas\")";
                cells[5, 1].Formula = "=PW_ControlPropertyFromControlView(\"Gearbox\",\"Housing\",\"Housing 001\",\"Front View\",\"Circle 1\",\"Diameter\",\"Meas\")";
                // The row key comes from B6 as the string "2", so the formula reads its argument
                // from a cell reference.
                cells[6, 2].Value = "2";
                cells[6, 1].Formula = "=PW_ReportTableValue(\"Gearbox\",\"Housing\",\"Housing 001\",\"Summary Table\",B6,\"2\")";

                // The three control and table functions all read the same measured value, 25.021.
                Assert.Equal(new object[] { "GH-200", "SN-1001", "A", 25.021, 25.021, 25.021 },
                    new[] { cells[1, 1].Value, cells[2, 1].Value, cells[3, 1].Value, cells[4, 1].Value, cells[5, 1].Value, cells[6, 1].Value });

                // Only the first module is used, taken to be the Housing instance connected above.
                string module = (string)server.Modules()[0]["id"];
                using (var client = new WebClient())
                {
                    // The posted script changes the piece's serial number and saves the project on
                    // the server, which should reach the cell through a notification.
                    client.UploadString(server.Url + "script", "{\"module\": \"" + module + "\", \"script\": "
                        + "\"PIECE PROPERTIES CUSTOMIZABLE (\\\"Housing 001\\\", \\\"Serial number\\\", \\\"SN-1001b\\\")\\nFILE SAVE_PROJECT (\\\"\\\", \\\"\\\")\"}");
                }
                Assert.Equal("SN-1001b", await ValueOnceChanged(cells[2, 1], "SN-1001"));

                QuitUnchanged(app);
            }
        }
            [Fact]
        public async Task ANameNotFoundGivesMissingAndAWorkbookNotConnectedTheValueError()
        {
            using (new StandInServer())
            {
                var app = StartExcelWithAddIn();
                Workbook book = app.Workbooks.Add();
                Range cells = ((Worksheet)book.Worksheets[1]).Cells;
                // This formula is entered before the workbook is connected, so it evaluates to the
                // value error.
                cells[1, 1].Formula = "=" + Piece;
                await Connect(book);
                // A name that does not exist, Plane 9, yields the text "#MISSING!" rather than an
                // Excel error.
                cells[2, 1].Formula = "=PW_ObjectProperty(\"Gearbox\",\"Housing\",\"Housing 001\",\"Plane 9\",\"Datum Label\")";

                Assert.Same(ExcelError.ExcelErrorValue, cells[1, 1].Value);
                Assert.Equal("#MISSING!", cells[2, 1].Value);

                QuitUnchanged(app);
            }
        }

        [Fact]
        public async Task AReopenedWorkbookKeepsItsValuesUntilConnectedThenItsFormulasAreRegisteredAgain()
        {
            using (new StandInServer())
            {
                var app = StartExcelWithAddIn();
                // A second workbook is opened, so the one under test is not the only workbook.
                app.Workbooks.Add();
                Workbook book = app.Workbooks.Add();
                Range cells = ((Worksheet)book.Worksheets[1]).Cells;
                cells[1, 1].Formula = "=" + Piece;
                await Connect(book);
                cells[2, 1].Formula = "=" + Object;
                // A GUID name keeps the saved file apart from files left by other runs.
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
                book.SaveAs(file);
                book.Close();

                book = ((XlWorkbooks)app.Workbooks).Open(file);
                cells = ((Worksheet)book.Worksheets[1]).Cells;
                // Before reconnecting, the reopened cell still shows its saved value.
                Assert.Equal("A", cells[2, 1].Value);
                await Connect(book);

                // On connect, each formula is wrapped in IFERROR with its last value as the
                // fallback: #VALUE! for the cell entered before connecting, and "A" for the other.
                Assert.Equal("=IFERROR(" + Piece + ",#VALUE!)", cells[1, 1].Formula);
                Assert.Same(ExcelError.ExcelErrorValue, cells[1, 1].Value);
                Assert.Equal("=IFERROR(" + Object + ",\"A\")", cells[2, 1].Formula);
                Assert.Equal("A", cells[2, 1].Value);
                // Both reopened formulas are registered again with the workbook's UDF set.
                Assert.Equal(2, ObmeVoApp.App.FindWorkbook(book).UDF.GetFormulas().Count);

                QuitUnchanged(app);
            }
        }
    }
}
