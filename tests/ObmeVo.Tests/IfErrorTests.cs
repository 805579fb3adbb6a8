/*
 * Checks how formula text is wrapped in IFERROR so that a cell still shows a value where a PW_
 * call cannot run. IfErrorCreator and FormulaString wrap text at most once.
 * IFErrorMacro.AddIfErrorFormula writes the fallback value, or the error, as a literal of matching
 * kind. A sheet in an XlApplication workbook then shows that fallback when the call fails.
 * UpdateAlgorithm, running through IFErrorMacro, rewrites a wrapped cell with the value fetched
 * from the server.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using ExcelDna.Integration;
using ExcelStandIn;
using IMOpenAPI;
using Microsoft.Office.Interop.Excel;
using MiroRel.Logic;
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Polyworks;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// How formula text is wrapped in IFERROR with the value a cell keeps where the call cannot run.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class IfErrorTests
    {
        /// <summary>
        /// The quoted arguments contain a comma and parentheses, so wrapping must not split the
        /// call or close it at those characters.
        /// </summary>
        private const string Call = "=PW_ReportTableValue(\"Gear, box\",\"(Housing)\",\"Housing 001\",\"Summary Table\",2,1)";

        [Fact]
        public void TextIsWrappedOnceWithTheValueAsFallback()
        {
            var creator = new IfErrorCreator();
            string wrapped = creator.CreateString(Call, new PendingFormula { Value = 0.012 });

            // The call's leading = is dropped and the value is appended as fallback: 0.012 gives
            // =IFERROR(PW_...,0.012).
            Assert.Equal("=IFERROR(" + Call.Substring(1) + ",0.012)", wrapped);
            Assert.True(IFErrorMacro.StartsWithIfError(wrapped));
            // Text already wrapped comes back unchanged even with a new value, and text without a
            // leading =, such as 12, is not wrapped.
            Assert.Equal(wrapped, creator.CreateString(wrapped, new PendingFormula { Value = 5.0 }));
            Assert.Equal("12", creator.CreateString("12", new PendingFormula { Value = 12.0 }));
            // AppendIfError replaces the existing fallback, so the text ending in 0.012 now ends
            // in "Pass".
            Assert.Equal("=IFERROR(" + Call.Substring(1) + ",\"Pass\")", new FormulaString().AppendIfError(wrapped, "Pass", null));
        }

        [Fact]
        public void TheFallbackIsALiteralOfTheValuesTypeOrTheCellsErrorMessage()
        {
            // Cuts off the fixed prefix and the closing parentheses so that only the fallback
            // literal is compared.
            string Fallback(object value, Exception error = null) => IFErrorMacro.AddIfErrorFormula("=PW_A(1)", value, error).Substring("=IFERROR(PW_A(1),".Length).TrimEnd(')');

            // Strings are quoted with inner quotes doubled; numbers and booleans are written bare,
            // Excel errors as their code, and null as an empty string.
            Assert.Equal("\"say \"\"hi\"\"\"", Fallback("say \"hi\""));
            Assert.Equal("-2.5", Fallback(-2.5));
            Assert.Equal("3", Fallback(3));
            Assert.Equal("TRUE", Fallback(true));
            Assert.Equal("#N/A", Fallback(ExcelError.ExcelErrorNA));
            Assert.Equal("\"\"", Fallback(null));
            // A NotFoundException with no value gives the text #MISSING!, while a RestException
            // given as the value, or ExcelErrorValue with an error, gives #VALUE!.
            Assert.Equal("\"#MISSING!\"", Fallback(null, new NotFoundException("Not found")));
            Assert.Equal("#VALUE!", Fallback(new RestException(HttpStatusCode.InternalServerError, "")));
            Assert.Equal("#VALUE!", Fallback(ExcelError.ExcelErrorValue, new Exception("Not connected")));
        }

        [Fact]
        public void TheWrappedTextGivesTheFallbackInASheetWhereTheCallFails()
        {
            var app = new XlApplication();
            Worksheet sheet = app.Workbooks.Add().Worksheets[1];
            Range cells = sheet.Cells;

            cells[1, 1].Formula = IFErrorMacro.AddIfErrorFormula(Call, "say \"hi\"");
            cells[2, 1].Formula = IFErrorMacro.AddIfErrorFormula(Call, -0.11);
            cells[3, 1].Formula = IFErrorMacro.AddIfErrorFormula(Call, null, new NotFoundException());

            Assert.Equal("say \"hi\"", cells[1, 1].Value);
            Assert.Equal(-0.11, cells[2, 1].Value);
            // #MISSING! is read back as a string in the cell, not as an Excel error.
            Assert.Equal("#MISSING!", cells[3, 1].Value);
        }
    
        [Fact]
        public async Task AnUpdateRewritesEachFormulasCellWithItsNewValueAsFallback()
        {
            using (new StandInServer())
            {
                var client = new InspectorClient((await new RoutingTable().StartInstanceServer("C:/Inspections/Gearbox.pwk", "Housing")).DataSource);
                var app = new XlApplication();
                Workbook book = app.Workbooks.Add();
                Worksheet ws = book.Worksheets[1];
                // The workbook wrapper is built with a null add-in; LoadSheet supplies the sheet
                // id that the report objects point at.
                var report = new ReportWorkbook(book, app, (IObmeVo)null);
                IReportSheet sheet = report.LoadSheet(ws);
                Range cells = ws.Cells;
                const string Meas = "PW_ReportTableValue(\"Gearbox\",\"Housing\",\"Housing 001\",\"Summary Table\",2,1)";
                // The cell at row 2, column 3 holds the call with an old fallback; the cell at row
                // 4, column 1 holds a different wrapped formula.
                cells[2, 3].Formula = "=IFERROR(" + Meas + ",\"old\")";
                cells[4, 1].Formula = "=IFERROR(PW_A(1),PW_B(2))";
                // The test expects RowIndex and ColumnIndex to count from zero: row 1, column 2
                // addresses cells[2, 3] and reads table column 2, which holds 0.012.
                IReportObject Formula(int row, int col, int tableCol) => new PW_ReportTableValue(client, Argument.ToArray("Gearbox", "Housing", "Housing 001", "Summary Table", tableCol, 1))
                    { ReportSheetId = sheet.Id, RowIndex = row, ColumnIndex = col };

                await new UpdateAlgorithm(new IFErrorMacro(report)).Update(new List<IReportObject> { Formula(1, 2, 2), Formula(3, 0, 3) });

                Assert.Equal("=IFERROR(" + Meas + ",0.012)", cells[2, 3].Formula);
                Assert.Equal(0.012, cells[2, 3].Value);
                // The second object points at cells[4, 1], whose text is another call; the update
                // leaves that text as written.
                Assert.Equal("=IFERROR(PW_A(1),PW_B(2))", cells[4, 1].Formula);
            }
        }
    }
}
