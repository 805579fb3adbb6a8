/*
 * Tests for updating a workbook's values, launching the instances a workbook needs, and refreshing
 * cells on notifications from the measurement application. Each test starts a StandInServer with
 * one REST port per instance, starts XlApplication with the add-in loaded, connects the active
 * workbook to Housing, and writes formulas into column A. It then drives the server through its
 * script endpoint or runs the update logic, and checks cell values and module state. Form and
 * dialog work runs on the shared UiThread context so awaited continuations come back to its
 * message loop. StartExcel must come before ConnectedWorkbook, and Quit must run before the server
 * is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Update;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms.Update;
using MiroRel.Polyworks;
using MiroRel.UI.Forms;
using MiroRel.UI.Forms.Update;
using PWInspector.Common.Models;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// Updating values from the program, launching the instances a workbook needs and
    /// the refresh the measurement application's notifications drive, against the stand-in
    /// with a REST server per instance.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class UpdateTests
    {
        /// <summary>
        /// Workspace path passed to StartInstanceServer and to the close-workspace script; J24 also
        /// names its picked file after this file name.
        /// </summary>
        private const string Gearbox = "C:/Inspections/Gearbox.pwk";
        /// <summary>
        /// Reads Plane 1's Std Dev on piece Housing 002, which is not the active piece right after
        /// connecting, so the cell shows #MISSING! until that piece is opened.
        /// </summary>
        private const string HousingPlane = "=PW_ObjectProperty(\"Gearbox\",\"Housing\",\"Housing 002\",\"Plane 1\",\"Std Dev\")";
        /// <summary>
        /// Names Cover, a project the connection does not point to, so the cell reads #MISSING!
        /// until an update rereads Cover.
        /// </summary>
        private const string CoverName = "=PW_ProjectProperty(\"Gearbox\",\"Cover\",\"Name\")";

        /// <summary>The add-in in the Excel stand-in, with a new workbook connected to Housing.</summary>
        private static async Task<IReportWorkbook> ConnectedWorkbook(Range cells, string[] formulas)
        {
            // Needs a workbook opened by StartExcel first, since the add-in reports that workbook
            // as active.
            IReportWorkbook report = ObmeVoApp.App.ActiveWorkbook;
            // The inner await starts a Housing instance for the Gearbox workspace; the workbook
            // then connects to that instance's DataSource.
            await report.Connect((await new RoutingTable().StartInstanceServer(Gearbox, "Housing")).DataSource);
            // Range indices start at 1, so formula i goes to row i + 1 of column A; for example,
            // formulas[1] goes to row 2.
            for (int i = 0; i < formulas.Length; i++)
            {
                cells[i + 1, 1].Formula = formulas[i];
            }
            return report;
        }

        /// <summary>
        /// Hands the application out so the test can Quit it, and returns the cells of the first
        /// sheet of a fresh workbook.
        /// </summary>
        private static Range StartExcel(out XlApplication app)
        {
            app = new XlApplication();
            app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
            return ((Worksheet)app.Workbooks.Add().Worksheets[1]).Cells;
        }

        /// <summary>
        /// Marks every open workbook as saved so that Quit finds no unsaved changes.
        /// </summary>
        private static void Quit(XlApplication app)
        {
            foreach (Workbook wb in app.Workbooks)
            {
                wb.Saved = true;
            }
            app.Quit();
        }

        /// <summary>Runs a script in a module of the stand-in (1: Housing, 2: Cover; null: the workspace manager).</summary>
        private static void Script(StandInServer server, string module, string script)
        {
            using (var client = new WebClient())
            {
                // Builds the JSON body by hand: module is a quoted string or a literal null, and
                // JsonConvert.ToString quotes and escapes the script, including its newlines. For
                // example, module "2" gives {"module": "2", "script": "..."}.
                client.UploadString(server.Url + "script", "{\"module\": " + (module == null ? "null" : "\"" + module + "\"") + ", \"script\": " + Newtonsoft.Json.JsonConvert.ToString(script) + "}");
            }
        }

        /// <summary>Waits until the condition holds.</summary>
        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 60 seconds; the final Assert checks once more, so a
            // condition that holds just after the deadline still passes.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The same context as UiThread.Run, so every window in the process lives on one thread.
        /// </summary>
        private static Lazy<SynchronizationContext> Window => UiThread.Context;

        /// <summary>Runs the task on the window thread, whose message loop its continuations come back to.</summary>
        private static T OnWindowThread<T>(Func<Task<T>> start)
        {
            // Carries the result or the exception from the window thread back to the blocked test
            // thread.
            var done = new TaskCompletionSource<T>();
            // The async lambda runs as a fire-and-forget callback, so it catches every failure
            // itself and stores it in done instead of losing it.
            Window.Value.Post(async _ =>
            {
                try
                {
                    done.SetResult(await start());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            // Blocking here is safe because the work runs on the other thread; if the task
            // faulted, Result throws an AggregateException that wraps the failure.
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(90)));
            return done.Task.Result;
        }

        /// <summary>
        /// Searches all nested controls; Single throws unless exactly one control has the name.
        /// </summary>
        private static Control Find(Control form, string name) => form.Controls.Find(name, true).Single();

        [Fact]
        public async Task J13_UpdatingTheWorkbookRereadsEveryProjectItNamesThenRestoresTheConnection()
        {
            using (var server = new StandInServer("--instance-ports"))
            {
                Range cells = StartExcel(out XlApplication app);
                // With no connection yet, the update returns null.
                Assert.Null(await ObmeVoApp.App.ActiveWorkbook.UpdateWorkbookAsync());
                IReportWorkbook report = await ConnectedWorkbook(cells, new[] { HousingPlane, CoverName });
                Assert.Equal("#MISSING!", cells[2, 1].Value);

                // The data is found before the form runs; the form's update fills in
                // PiecesUpdated, which is checked later.
                List<UpdateData> data = await new UpdateProcessLogic(report).FindDataToUpdate(UpdateType.Workbook);
                UpdateForm form = OnWindowThread(async () =>
                {
                    var shown = new UpdateForm();
                    new UpdateFormController(shown, report, UpdateType.Workbook).Start(data);
                    ((Button)Find(shown, "btnContinue")).PerformClick();
                    while (!Find(shown, "btnClose").Visible)
                    {
                        // Task.Delay rather than sleeping keeps the window thread's message loop
                        // running while the update goes on; btnClose becoming visible marks the
                        // end of the update.
                        await Task.Delay(50);
                    }
                    return shown;
                });

                // Only Housing 002 is updated for Housing; afterwards the connection goes back to
                // Housing 001 and every module reports as saved.
                Assert.Equal(new[] { "Housing 002" }, data.Single(d => d.ProjectName == "Housing").PiecesUpdated.Select(p => p.Name));
                Assert.Equal(0.004, cells[1, 1].Value);
                Assert.Equal("Cover", cells[2, 1].Value);
                Assert.Equal("Housing", report.Context.ActiveProject.Name);
                Assert.Equal("Housing 001", report.Context.ActivePiece.BaseName);
                Assert.All(server.Modules(), m => Assert.True((bool)m["saved"]));
                // The form was created on the window thread, so it is closed there.
                OnWindowThread(() => { form.CloseForm(); return Task.FromResult(true); });
                Quit(app);
            }
        }

        [Fact]
        public async Task UnsavedProjectsAreFoundAndSavedBeforeTheUpdate()
        {
            using (var server = new StandInServer("--instance-ports"))
            {
                Range cells = StartExcel(out XlApplication app);
                IReportWorkbook report = await ConnectedWorkbook(cells, new[] { HousingPlane, CoverName });
                // Module 2 is Cover; changing a property there leaves Cover unsaved while Housing
                // stays saved.
                Script(server, "2", "PROJECT PROPERTIES CUSTOMIZABLE(\"Organization\", \"Plant 9\")");
                var logic = new UpdateProcessLogic(report);

                List<SaveVerificationStatus> status = await logic.GetSaveStatus(await logic.FindDataToUpdate(UpdateType.Workbook));
                Assert.Equal(new[] { "Cover" }, status.Where(s => !s.IsSaved).Select(s => s.UpdateData.ProjectName));
                await logic.SaveProjects(status.Where(s => !s.IsSaved).Select(s => s.UpdateData).ToList(), true);

                Assert.True((bool)server.Modules().Single(m => (string)m["project"] == "Cover")["saved"]);
                // Saving through the logic must not leave the flag that skips the next save
                // notification set.
                Assert.False(report.SkipNextSaveNotification);
                Quit(app);
            }
        }

        [Fact]
        public async Task J24_AFormulaOfAProjectNoInstanceHasOpenLaunchesTheWorkspaceFileTheUserPicks()
        {
            using (var server = new StandInServer("--instance-ports"))
            {
                Range cells = StartExcel(out XlApplication app);
                IReportWorkbook report = await ConnectedWorkbook(cells, new[] { HousingPlane, CoverName });
                // Disconnecting and then closing the workspace leaves no instance with Housing or
                // Cover open.
                await report.Disconnect();
                Script(server, null, "FILE CLOSE_WORKSPACE(\"" + Gearbox + "\")");
                // A fresh directory keeps the picked file unique while it keeps the workspace's
                // file name.
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "Gearbox.pwk");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "{\"Id\": \"f786cdd7-9ec9-4341-b8ec-9e964dc3cdac\"}");
                // A background thread answers the open-file dialog that the launch shows, because
                // the window thread is blocked in that dialog's modal loop.
                var picker = new Thread(() => PickFile(file)) { IsBackground = true };
                picker.Start();

                bool launched = OnWindowThread(() => new LaunchInstancesController(report, new LaunchInstancesDialog()).LaunchInstances(UpdateType.Workbook));

                Assert.True(launched);
                // Both projects named by the formulas now run, and each runs from the file that
                // was picked.
                Assert.Equal(new[] { "Cover", "Housing" }, server.Modules().Select(m => (string)m["project"]).OrderBy(p => p));
                Assert.All(server.Modules(), m => Assert.Equal(file, (string)m["workspace"]));
                Quit(app);
            }
        }

        /// <summary>
        /// Types the file's path into the open-file dialog once it shows, and accepts it; again while
        /// the dialog stays open, as a click that comes before its modal loop starts is lost.
        /// </summary>
        private static void PickFile(string file)
        {
            bool clicked = false;
            // Checks 600 times, 100 ms apart, which gives about 60 seconds; the thread returns
            // early once it has clicked and no dialog is showing any more.
            for (int i = 0; i < 600; i++)
            {
                Thread.Sleep(100);
                try
                {
                    // ToArray takes a snapshot of the open windows; the last visible form with an
                    // accept button is taken to be the dialog.
                    Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().ToArray().LastOrDefault(f => f.AcceptButton != null && f.Visible);
                    if (dialog == null && clicked)
                    {
                        return;
                    }
                    if (dialog != null)
                    {
                        // Invoke runs the typing and the click on the dialog's own thread.
                        dialog.Invoke((Action)(() =>
                        {
                            // The editable combo box, the one with DropDown style, holds the file
                            // name.
                            Descendants(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                            dialog.AcceptButton.PerformClick();
                        }));
                        clicked = true;
                    }
                }
                catch (InvalidOperationException)
                {
                    // The list of open windows changed while it was read.
                }
            }
        }

        /// <summary>
        /// Yields the control first, then each child's subtree in order, depth first.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control control) => new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Descendants));

        [Fact]
        public async Task J12_APieceChangeUpdatesTheNewPiecesFormulasAndASaveReportsTheUpdatedPieces()
        {
            using (var server = new StandInServer("--instance-ports"))
            {
                Range cells = StartExcel(out XlApplication app);
                IReportWorkbook report = await ConnectedWorkbook(cells, new[] { HousingPlane });
                // Counts tree refreshes and keeps the last save report that the add-in raises.
                int refreshes = 0;
                UpdatedProject saved = null;
                report.OnRefreshTreeview += (s, e) => refreshes++;
                report.OnInspectorSave += (s, e) => saved = e;
                Assert.Equal("#MISSING!", cells[1, 1].Value);

                // Opening Housing 002 in module 1 lets the formula resolve, which changes its
                // value to 0.004.
                Script(server, "1", "PIECE OPEN(\"Housing 002\")");
                WaitFor(() => 0.004.Equals(cells[1, 1].Value));
                // Two commands separated by a newline: change Plane 1's Std Dev, then save the
                // project.
                Script(server, "1", "TREEVIEW OBJECT PROPERTIES STD_DEV(\"0.009\", \"Plane 1\")\nFILE SAVE_PROJECT");
                WaitFor(() => saved != null);

                // Compares as text, so the check holds whether the cell stores the number or the
                // string.
                Assert.Equal("0.009", Convert.ToString(cells[1, 1].Value));
                Assert.Equal(new[] { "Housing 002" }, saved.Pieces);
                Assert.True(refreshes >= 2);
                Quit(app);
            }
        }

        [Fact]
        public async Task TheWorkbookClosedLastAndOpenedAgainFollowsTheSavesOfTheProjectItConnectsTo()
        {
            using (var server = new StandInServer("--instance-ports"))
            {
                Range cells = StartExcel(out XlApplication app);
                // The Parent of a worksheet is its workbook.
                Workbook book = (Workbook)cells.Worksheet.Parent;
                await ConnectedWorkbook(cells, new[] { HousingPlane });
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
                book.SaveAs(file);
                book.Close();
                // The cast exposes Open on the workbooks collection.
                book = ((XlWorkbooks)app.Workbooks).Open(file);

                // Connects again with no new formulas; row 1 keeps the formula that was saved in
                // the file.
                await ConnectedWorkbook(((Worksheet)book.Worksheets[1]).Cells, new string[0]);
                Script(server, "1", "PIECE OPEN(\"Housing 002\")\nTREEVIEW OBJECT PROPERTIES STD_DEV(\"0.009\", \"Plane 1\")\nFILE SAVE_PROJECT");

                WaitFor(() => "0.009" == Convert.ToString(((Worksheet)book.Worksheets[1]).Cells[1, 1].Value));
                Quit(app);
            }
        }

        /// <summary>
        /// Runs on the shared UI thread, which the forms need for their message loop.
        /// </summary>
        [Fact]
        public void TheUpdatedPiecesWindowClosedByTheUserListsOnlyTheNextSavedProjectWhenShownAgain()
        {
            UiThread.Run(() =>
            {
                var controller = new UpdatedPiecesController(new ViewFactory());
                // Taking the forms open before the show lets Except isolate the single new window.
                var before = System.Windows.Forms.Application.OpenForms.OfType<UpdatedPiecesForm>().ToList();
                controller.ShowUpdatedPieces(new UpdatedProject { WorkspaceName = "Gearbox", ProjectName = "Housing", Pieces = new List<string> { "Housing 002" } });
                Form form = System.Windows.Forms.Application.OpenForms.OfType<UpdatedPiecesForm>().Except(before).Single();
                form.Close();
                controller.ShowUpdatedPieces(new UpdatedProject { WorkspaceName = "Gearbox", ProjectName = "Cover", Pieces = new List<string> { "Cover 001" } });

                // The same closed form is shown again and lists only the project saved later, as
                // "workspace - project".
                Assert.True(form.Visible);
                Assert.Equal(new[] { "Gearbox - Cover" }, ((TreeView)Find(form, "tvPieces")).Nodes.Cast<TreeNode>().Select(n => n.Text));
                form.Dispose();
            });
        }

        [Fact]
        public void AFilterOnProjectsTakesTheirObjectsAndOneOnTheActivePieceOnlyThatPiecesOrThoseOfNoPiece()
        {
            var housing = new Context { Workspace = "ws", WorkspaceName = "Gearbox", Project = "p1", ProjectName = "Housing", Piece = "pc1", PieceName = "Housing 001" };
            // A filter over a list of projects matches by workspace and project names, whatever
            // the piece; a filter on one context restricts matches to the active piece.
            var projects = new UpdateFilter(new List<Context> { housing });
            var activePiece = new UpdateFilter(housing);

            Assert.True(projects.Contains(new Context { WorkspaceName = "Gearbox", ProjectName = "Housing", PieceName = "Housing 002" }));
            Assert.False(projects.Contains(new Context { WorkspaceName = "Gearbox", ProjectName = "Cover" }));
            // The active-piece filter matches the piece by its ids, and also matches a context of
            // the same project that names no piece; it rejects another piece of that project.
            Assert.True(activePiece.Contains(new Context { Workspace = "ws", Project = "p1", Piece = "pc1" }));
            Assert.True(activePiece.Contains(new Context { WorkspaceName = "Gearbox", ProjectName = "Housing" }));
            Assert.False(activePiece.Contains(new Context { WorkspaceName = "Gearbox", ProjectName = "Housing", PieceName = "Housing 002" }));
            // A filter built from a null list matches nothing.
            Assert.False(new UpdateFilter((List<Context>)null).Contains(housing));
        }
    }
}
