using System;
using System.IO;
using System.Linq;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Logic.Core;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The add-in started by the Excel stand-in from its .dna file, as Excel-DNA starts it.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class AddInStartTests
    {
        /// <summary>
        /// The workbook is created before LoadAddIn, so the tests check that the add-in also picks
        /// up a workbook that was already open; it comes first in tracker.Workbooks.
        /// </summary>
        private static XlApplication StartExcelWithAddIn(out Workbook openBefore)
        {
            var app = new XlApplication();
            openBefore = app.Workbooks.Add();
            // The .dna file is looked for in the test binaries' folder, so it must be copied to
            // the build output.
            app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
            return app;
        }

        private static void QuitUnchanged(XlApplication app)
        {
            foreach (Workbook wb in app.Workbooks)
            {
                wb.Saved = true;
            }
            Assert.True(app.Quit());
        }

        [Fact]
        public void TheAddInTracksEveryWorkbookAndSheetFromStartToFinish()
        {
            var app = StartExcelWithAddIn(out Workbook openBefore);
            IObmeVo tracker = ObmeVoApp.App;

            Workbook added = app.Workbooks.Add();

            Assert.Equal(new[] { openBefore, added }, tracker.Workbooks.Select(e => e.Workbook));
            Assert.Same(added, tracker.ActiveWorkbook.Workbook);
            IReportSheet sheet = tracker.ActiveWorkbook.Sheets.Single();
            // The tracked sheet's Id must equal the only custom property of the new workbook's
            // first worksheet.
            Assert.Equal(sheet.Id, ((Worksheet)added.Worksheets[1]).CustomProperties.Cast<CustomProperty>().Single().Value);
            Assert.True(File.Exists(new MiroRel.Util.Config().PreferencesFilePath + "RLPreferences.json"));

            QuitUnchanged(app);
            // Once Excel has quit, the add-in's static instance must be cleared.
            Assert.Null(ObmeVoApp.App);
        }

        [Fact]
        public void ActivatingAddingAndRemovingSheetsAndWorkbooksIsFollowed()
        {
            var app = StartExcelWithAddIn(out Workbook first);
            IObmeVo tracker = ObmeVoApp.App;
            Workbook second = app.Workbooks.Add();
            IReportWorkbook report = tracker.FindWorkbook(second);
            Assert.Same(second.Sheets[1], report.ActiveSheet.Worksheet);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            first.SaveAs(file);
            first.Close();
            // The cast is needed because the Workbooks interface declares no Open; the reopened
            // workbook must be tracked with its first sheet active.
            first = ((XlWorkbooks)app.Workbooks).Open(file);
            Assert.Same(first.Sheets[1], tracker.FindWorkbook(first).ActiveSheet.Worksheet);

            Worksheet newSheet = second.Sheets.Add(After: second.Sheets[1]);
            Assert.Equal(2, report.Sheets.Count);
            ((Worksheet)second.Sheets[1]).Activate();
            Assert.Same(second.Sheets[1], report.ActiveSheet.Worksheet);
            newSheet.Delete();
            Assert.Equal(1, report.Sheets.Count);

            ((XlWorkbook)first).Activate();
            Assert.Same(first, tracker.ActiveWorkbook.Workbook);
            second.Saved = true;
            second.Close();
            Assert.Null(tracker.FindWorkbook(second));
            Assert.Single(tracker.Workbooks);

            QuitUnchanged(app);
        }
    }
}
