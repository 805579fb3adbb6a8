/*
 * Checks rules that the worksheet functions rest on. FormulaUtil accepts only GUID-shaped text as
 * an id and counts the PW_ calls in a formula's text. Report table cells become numbers only when
 * they parse as plain numbers. The second test sets the thread culture to de-DE, where the decimal
 * separator is a comma, and restores the old culture in finally so later tests keep it.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using MiroRel.Logic.Core;
using MiroRel.Logic.Core.UDF;
using MiroRel.Polyworks;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The rules the worksheet functions rest on: which parameters are ids, how many PW_ calls a
    /// cell holds, and which report table cells are numbers.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class FormulaRulesTests
    {
        [Fact]
        public void ParametersAreIdsOnlyAsGuidsAndEveryPWCallInACellCounts()
        {
            var util = new FormulaUtil();

            Assert.True(util.ParamIsId("3f2504e0-4f89-11d3-9a0c-0305e82c3301"));
            Assert.False(util.ParamIsId("Housing 001"));
            // Both PW_ calls inside the IFERROR count, giving 2; the check also matches the
            // lower-case pw_ prefix, and null text counts 0.
            Assert.Equal(2, util.CountPWFormulas("=IFERROR(PW_PieceProperty(\"Gearbox\",\"Housing\"), PW_ProjectProperty(\"Gearbox\"))"));
            Assert.True(util.ContainsPolyworksUDF("=IFERROR(pw_ReportTableValue(A1,B1),\"\")"));
            Assert.False(util.ContainsPolyworksUDF("=SUM(A1:A3)"));
            Assert.Equal(0, util.CountPWFormulas(null));
        }

        [Fact]
        public async Task AReportTableCellIsANumberOnlyWhenWrittenAsOneWithAPoint()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // A culture-aware parse under de-DE would read a comma as the decimal point; the cells
            // must still be read with a point.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (new StandInServer())
                {
                    DataSourceData data = await new RoutingTable().StartInstanceServer("C:/Inspections/Gearbox.pwk", "Housing");
                    var client = new InspectorClient(data.DataSource);
                    // Cell evaluates PW_ReportTableValue for a column and row of Summary Table and
                    // blocks on its result.
                    object Cell(int col, int row) => new PW_ReportTableValue(client, Argument.ToArray("Gearbox", "Housing", "Housing 001", "Summary Table", col, row)).GetValueFunc().Result;

                    // Column 2, row 1 comes back as the double 0.012, and column 3 as the text
                    // Pass.
                    Assert.Equal(0.012, Cell(2, 1));
                    Assert.Equal("Pass", Cell(3, 1));
                }
                Assert.True(ReportTableParser.TryParse("-1e-3", out double small));
                Assert.Equal(-0.001, small);
                // A comma decimal, a unit suffix and NaN are all rejected, so TryParse returns
                // false for each.
                Assert.False(ReportTableParser.TryParse("1,5", out _));
                Assert.False(ReportTableParser.TryParse("12.5 mm", out _));
                Assert.False(ReportTableParser.TryParse("NaN", out _));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
