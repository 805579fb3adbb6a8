using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using MiroRel.Ribbon.ReplacePiece;
using MiroRel.UI.Forms.ReplacePiece;
using Xunit;
using Application = System.Windows.Forms.Application;

namespace ObmeVo.Tests
{
    /// <summary>
    /// Multi-piece reports and replace piece, run from their ribbon entry points with the
    /// real views on a connected workbook, the Excel stand-in's main thread being a WinForms thread.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public partial class MultiPieceTests
    {
        /// <summary>
        /// Workspace path given to the routing table; ConnectedWorkbook also writes it into the
        /// report's context once connected.
        /// </summary>
        private const string Workspace = "C:/Inspections/Gearbox.pwk";

        /// <summary>
        /// Builds the cell formula reading PieceName of a piece in workspace Gearbox, project
        /// Housing; for example, PieceProperty("Housing 001") gives
        /// =PW_PieceProperty("Gearbox","Housing","Housing 001","PieceName").
        /// </summary>
        private static string PieceProperty(string piece) => $"=PW_PieceProperty(\"Gearbox\",\"Housing\",\"{piece}\",\"PieceName\")";

        /// <summary>The formula as the copy writes it: its value kept as IFERROR fallback.</summary>
        private static string Written(string piece) => $"=IFERROR({PieceProperty(piece).Substring(1)},\"{piece}\")";

        /// <summary>
        /// Runs the body on the UI thread as Excel's main thread, its messages pumped until the body
        /// ends.
        /// </summary>
        private static void OnExcelThread(Func<XlApplication, Task> body)
        {
            UiThread.Run(() =>
            {
                // This form is never shown; it only supplies a window handle to attach Excel to,
                // and it is disposed after Quit.
                var window = new Form();
                var app = new XlApplication();
                app.AttachWindow(SynchronizationContext.Current, window.Handle);
                app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
                // The body runs synchronously up to its first await; its continuations are posted
                // back to this thread and only run while the loop below pumps messages.
                Task run = body(app);
                // Two-minute cap: if the body hangs, the loop still ends, cleanup runs and the
                // assertion below reports a timeout instead of blocking the test run.
                DateTime end = DateTime.Now.AddMinutes(2);
                while (!run.IsCompleted && DateTime.Now < end)
                {
                    // DoEvents processes queued messages, which lets posted continuations, form
                    // loads and modal dialogs progress; the 5 ms sleep keeps the loop from
                    // spinning at full CPU.
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
                // ToList takes a snapshot first, because closing a form removes it from OpenForms
                // and would change the collection while it is being enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(e => e.Visible).ToList())
                {
                    form.Close();
                }
                foreach (Workbook wb in app.Workbooks)
                {
                    wb.Saved = true;
                }
                app.Quit();
                window.Dispose();
                // Checked only after cleanup, so a timed-out or failed body still leaves no Excel
                // instance or open forms behind for the next test.
                Assert.True(run.IsCompleted, "timed out");
                if (run.Exception != null)
                {
                    // Unwraps the task's AggregateException so the body's own exception becomes
                    // the inner exception of the reported failure.
                    throw new Exception("failed on Excel's thread", run.Exception.InnerException);
                }
            });
        }

        private static async Task<T> Open<T>() where T : Form
        {
            // Polls every 50 ms, up to 400 times (about 20 s), for a visible form of type T; each
            // await yields to the message pump in OnExcelThread so the form can actually appear.
            for (int i = 0; i < 400; i++)
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(e => e.Visible);
                if (form != null) return form;
                await Task.Delay(50);
            }
            throw new TimeoutException(typeof(T).Name + " not shown");
        }

        private static async Task Until(Func<bool> condition)
        {
            // Up to 600 polls of 50 ms, about 30 s; the assertion evaluates the condition again,
            // so it fails when the loop ended on the count rather than on the condition.
            for (int i = 0; i < 600 && !condition(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Searches the whole control tree by name; Single throws if the name is absent or appears
        /// more than once.
        /// </summary>
        private static T Control<T>(Form form, string name) where T : System.Windows.Forms.Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>A new workbook connected to project Housing, whose active piece is Housing 001.</summary>
        private static async Task<IReportWorkbook> ConnectedWorkbook(XlApplication app)
        {
            app.Workbooks.Add();
            IReportWorkbook report = ObmeVoApp.App.ActiveWorkbook;
            // Asks the routing table for an instance of the workspace's Housing project; the
            // DataSource it returns is what the report connects to.
            var source = await new RoutingTable().StartInstanceServer(Workspace, "Housing");
            await report.Connect(source.DataSource);
            report.Context.ActiveWorkspace.FullPath = Workspace;
            return report;
        }

        [Fact]
        public void ReplacePieceRewritesEveryReferenceToOnePieceByAnother()
        {
            using (var server = new StandInServer())
            {
                OnExcelThread(async app =>
                {
                    IReportWorkbook report = await ConnectedWorkbook(app);
                    Worksheet first = report.Workbook.Worksheets[1];
                    // Three cells on the first sheet refer to Housing 001 in different rows and
                    // columns, so the replace must reach each of them.
                    first.Cells[1, 1].Formula = PieceProperty("Housing 001");
                    first.Cells[2, 1].Formula = PieceProperty("Housing 001");
                    first.Cells[3, 2].Formula = PieceProperty("Housing 001");
                    Worksheet other = report.Workbook.Worksheets.Add(After: first);
                    other.Cells[1, 1].Formula = PieceProperty("Housing 002"); // nothing of the piece the first replace replaces

                    // DoAction returns while the form is still open, which is why Open then polls
                    // for it.
                    new ReplacePieceRibbon().DoAction(null);
                    var form = await Open<ReplacePieceForm>();
                    var toReplace = Control<ComboBox>(form, "cbPieceToReplace");
                    var toReport = Control<ComboBox>(form, "cbPieceToReport");
                    // The list to replace holds the pieces the workbook refers to, Housing 002
                    // first, so index 1 selects Housing 001.
                    Assert.Equal(new[] { "Housing 002", "Housing 001" }, toReplace.Items.Cast<string>());
                    toReplace.SelectedIndex = 1;
                    // A piece chosen for replacing is left out of the target list, so it cannot be
                    // replaced by itself.
                    Assert.DoesNotContain("Housing 001", toReport.Items.Cast<string>());
                    toReport.SelectedIndex = toReport.Items.IndexOf("Housing 002");
                    Control<Button>(form, "btnReplace").PerformClick();

                    // The replace ends with a modal message giving the count of changed items; its
                    // appearance signals that the work is done.
                    await Until(() => Application.OpenForms.Cast<Form>().Any(e => e.Modal));
                    Application.OpenForms.Cast<Form>().Single(e => e.Modal).Close(); // the count of changed items

                    Assert.Equal(100, Control<ProgressBar>(form, "pbReplacing").Value);
                    // Rewritten cells carry the IFERROR form built by Written, while the untouched
                    // cell on the other sheet keeps its plain formula.
                    Assert.Equal(Written("Housing 002"), first.Cells[1, 1].Formula);
                    Assert.Equal(Written("Housing 002"), first.Cells[2, 1].Formula);
                    Assert.Equal(Written("Housing 002"), first.Cells[3, 2].Formula);
                    Assert.Equal(PieceProperty("Housing 002"), other.Cells[1, 1].Formula);
                    // Only the workbook changes: the server's Housing module keeps Housing 001 as
                    // its piece.
                    Assert.Equal("Housing 001", server.Modules().First(e => (string)e["project"] == "Housing")["piece"]);
                    // Housing 001 is no longer referenced anywhere, so the list now holds Housing
                    // 002 alone.
                    Assert.Equal(new[] { "Housing 002" }, toReplace.Items.Cast<string>());

                    // Replaced back: the same cells show the new piece's values, not those cached before.
                    toReplace.SelectedIndex = 0;
                    toReport.SelectedIndex = toReport.Items.IndexOf("Housing 001");
                    Control<Button>(form, "btnReplace").PerformClick();
                    await Until(() => Application.OpenForms.Cast<Form>().Any(e => e.Modal));
                    Application.OpenForms.Cast<Form>().Single(e => e.Modal).Close();
                    Assert.Equal(Written("Housing 001"), first.Cells[3, 2].Formula);
                    // The second replace also reaches the other sheet's cell, which referred to
                    // Housing 002 from the start, so all four cells now evaluate to Housing 001.
                    Assert.Equal(new object[] { "Housing 001", "Housing 001", "Housing 001", "Housing 001" },
                        new[] { first.Cells[1, 1].Value, first.Cells[2, 1].Value, first.Cells[3, 2].Value, other.Cells[1, 1].Value });
                    form.Close();
                });
            }
        }
    }
}
