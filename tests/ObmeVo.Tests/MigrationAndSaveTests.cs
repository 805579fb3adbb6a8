/*
 * Drives the add-in's migration controllers and save handling end to end in an XlApplication with
 * the add-in loaded, answering their forms as a user would. An old workbook is made by stamping an
 * earlier RLVersion into a new workbook, saving it and reopening it. A controller is then built by
 * hand and its forms are clicked through. Modal dialogs block the click that opens them, so each
 * test registers a WhenShown answer before that click, and Pump keeps messages flowing until the
 * close callback sets a flag. Tests mark their workbook Saved before Quit so that quitting finds
 * no unsaved changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller;
using MiroRel.Controller.Forms;
using MiroRel.Controller.Forms.Migration;
using MiroRel.Logic.Core;
using MiroRel.UI.Forms;
using MiroRel.UI.Forms.Migration;
using MiroRel.UI.Forms.Premigration;
using MiroRel.UI.Util;
using PWInspector.Common.Models;
using Xunit;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;

namespace ObmeVo.Tests
{
    /// <summary>
    /// Workbooks of older versions converted through the migration controllers with their views
    /// and the save handling of the application's save and close events, in the
    /// Excel stand-in with the add-in loaded.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class MigrationAndSaveTests
    {
        /// <summary>
        /// The formula names Gearbox, Housing and Housing 001 with the Piece Name property. Tests
        /// replace the piece name in it to build formulas that hold an old id instead.
        /// </summary>
        private const string PieceName = "=PW_PieceProperty(\"Gearbox\",\"Housing\",\"Housing 001\",\"Piece Name\")";
        /// <summary>
        /// This formula reads Meas of Diameter of Circle 1 on the same piece; the 2021 conversion
        /// must keep those last three arguments.
        /// </summary>
        private const string Control = "=PW_ControlPropertyFromObject(\"Gearbox\",\"Housing\",\"Housing 001\",\"Circle 1\",\"Diameter\",\"Meas\")";
        /// <summary>
        /// These ids are used as the workspace and project in snapshot contexts, project data and
        /// report sources. Housing002 is the id the conversion tests expect for the piece the user
        /// picks as Housing 002.
        /// </summary>
        private const string Gearbox = "f786cdd7-9ec9-4341-b8ec-9e964dc3cdac";
        private const string Housing = "04c00ec5-1dc9-47b8-a6f3-5471a4764e93";
        private const string Housing002 = "a5dd09c3-961f-4cae-8d72-18cfa3c9c85c";

        /// <summary>
        /// Loads the add-in's .dna file from the test output folder, so the add-in is present
        /// before any workbook is added.
        /// </summary>
        private static XlApplication StartExcel()
        {
            var app = new XlApplication();
            app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
            return app;
        }

        /// <summary>
        /// A workbook written by the given version of the add-in: saved with that version in its
        /// report part, closed and opened again.
        /// </summary>
        private static IReportWorkbook OpenOldWorkbook(XlApplication app, RLVersion version, string formula, Action<IReportSheet> fill = null)
        {
            Workbook book = app.Workbooks.Add();
            Worksheet ws = book.Worksheets[1];
            ws.Cells[1, 1].Formula = formula;
            IReportWorkbook report = ObmeVoApp.App.FindWorkbook(book);
            // The fill runs before the version is set, so whatever it adds to the sheet is saved
            // alongside the old version.
            fill?.Invoke(report.Sheets[0]);
            report.ReportVersion = version;
            // A new Guid name keeps the files of separate tests apart in the shared temp folder.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            book.SaveAs(file);
            book.Close();
            // Reopening makes the add-in read the version back from the saved file; the report
            // returned wraps the reopened workbook, not the closed one.
            return ObmeVoApp.App.FindWorkbook(((XlWorkbooks)app.Workbooks).Open(file));
        }

        /// <summary>Processes the window messages until the condition holds.</summary>
        private static void Pump(Func<bool> until)
        {
            // Fails with an assertion after 60 seconds instead of hanging the run. DoEvents lets
            // forms, timers and pending callbacks run between checks, and the 10 ms sleep keeps
            // the loop from spinning.
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!until())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Once a form of the type shows (a modal one included), answers it.</summary>
        private static void WhenShown<T>(Action<T> answer) where T : Form
        {
            // Delegates with a filter that accepts every visible form of the type.
            WhenShown<T>(f => true, answer);
        }

        /// <summary>
        /// A WinForms timer ticks on the UI thread and keeps ticking inside a modal dialog's
        /// message loop, so the answer reaches a form whose ShowDialog is blocking the test. For
        /// that reason this must be called before the code that shows the form. Every 50 ms it
        /// takes the first visible open form that matches.
        /// </summary>
        private static void WhenShown<T>(Func<T, bool> which, Action<T> answer) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && which(f));
                if (form != null)
                {
                    // Stopped before answering, so one registration answers one form even if that
                    // form is still open at the next tick.
                    timer.Stop();
                    answer(form);
                }
            };
            timer.Start();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            // Depth-first: each control comes just before its own children, so controls nested in
            // panels are found at any depth.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// Find searches nested controls; Single fails the test if the name is missing or matches
        /// more than one control.
        /// </summary>
        private static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true).Single()).PerformClick();
        }

        private static bool IsVersion(RLVersion version, RLVersion expected)
        {
            // The two versions match when Compare returns zero.
            return version.Compare(expected) == 0;
        }

        /// <summary>
        /// The legacy controller as ControllersFactory.CreateMigrationLegacyController makes it;
        /// closing stamps the version when the conversion completed, as MigrationManagerController
        /// does.
        /// </summary>
        private static IMigrationLegacyController LegacyController(Action onClose)
        {
            var controller = new MigrationLegacyController(new MigrationLegacyForm(), new MigrationDialog(),
                new LaunchInstancesController(ObmeVoApp.App.ActiveWorkbook, new LaunchInstancesDialog()));
            // The version is stamped only when the conversion completed, so a skipped or cancelled
            // run keeps the old version; onClose runs in either case and is what Pump waits on.
            controller.OnClose += (s, e) =>
            {
                if (controller.MigrationWasCompleted())
                {
                    controller.UpdateToCurrentVersion();
                }
                onClose();
            };
            return controller;
        }

        [Fact]
        public void AWorkbookOf2020IsConvertedWhenTheUserAgreesAndStampedWithTheCurrentVersion()
        {
            UiThread.Run(() =>
            {
                using (new StandInServer())
                {
                    XlApplication app = StartExcel();
                    // Year 20, major 1 is old enough that IsMigrationNeeded must report true.
                    IReportWorkbook report = OpenOldWorkbook(app, new RLVersion { Year = 20, Major = 1 }, PieceName);
                    Worksheet ws = report.Workbook.Worksheets[1];
                    bool closed = false;
                    IMigrationLegacyController controller = LegacyController(() => closed = true);

                    Assert.True(controller.IsMigrationNeeded());
                    controller.LaunchForm();
                    // Registered before the click because Convert opens the confirmation dialog
                    // modally, and Click would not return until that dialog closed.
                    WhenShown<MigrationDialog>(dialog => Click(dialog, "btnOk"));
                    Click(Application.OpenForms.OfType<MigrationLegacyForm>().Single(), "btnConvert");
                    // The close callback runs after the stamp, so once the flag is set both the
                    // conversion and the version update are done.
                    Pump(() => closed);

                    // Substring(1) drops the leading '='. The converted cell must begin with
                    // =IFERROR( directly followed by the original PW_PieceProperty call.
                    Assert.StartsWith("=IFERROR(" + PieceName.Substring(1), ws.Cells[1, 1].Formula);
                    Assert.True(IsVersion(report.ReportVersion, MiroRel.Logic.Core.ObmeVo.GetAddinVersion()));
                    Assert.Empty(Application.OpenForms.OfType<MigrationLegacyForm>());
                    // Leaves no unsaved changes, so Quit does not stop on a save prompt.
                    report.Workbook.Saved = true;
                    app.Quit();
                }
            });
        }

        [Fact]
        public void SkippingTheConversionLeavesTheWorkbookAsItWas()
        {
            UiThread.Run(() =>
            {
                using (new StandInServer())
                {
                    XlApplication app = StartExcel();
                    IReportWorkbook report = OpenOldWorkbook(app, new RLVersion { Year = 20, Major = 1 }, PieceName);
                    bool closed = false;
                    IMigrationLegacyController controller = LegacyController(() => closed = true);

                    Assert.True(controller.IsMigrationNeeded());
                    controller.LaunchForm();
                    // No confirmation dialog is answered here: Cancel closes the form without
                    // converting, which still fires OnClose.
                    Click(Application.OpenForms.OfType<MigrationLegacyForm>().Single(), "btnCancel");
                    Pump(() => closed);

                    // Both the formula and the version must be exactly as they were saved.
                    Assert.Equal(PieceName, ((Worksheet)report.Workbook.Worksheets[1]).Cells[1, 1].Formula);
                    Assert.True(IsVersion(report.ReportVersion, new RLVersion { Year = 20, Major = 1 }));
                    report.Workbook.Saved = true;
                    app.Quit();
                }
            });
        }

        [Fact]
        public void AWorkbookOf2021WithControlNamesIsConvertedAgainstTheRunningInstances()
        {
            UiThread.Run(() =>
            {
                using (new StandInServer())
                {
                    XlApplication app = StartExcel();
                    // Year 21, major 4, with a control-property formula; Convert first goes
                    // through the LaunchInstancesController given to the legacy controller.
                    IReportWorkbook report = OpenOldWorkbook(app, new RLVersion { Year = 21, Major = 4 }, Control);
                    bool closed = false;
                    IMigrationLegacyController controller = LegacyController(() => closed = true);

                    Assert.True(controller.IsMigrationNeeded());
                    controller.LaunchForm();
                    WhenShown<MigrationDialog>(dialog => Click(dialog, "btnOk"));
                    Click(Application.OpenForms.OfType<MigrationLegacyForm>().Single(), "btnConvert");
                    Pump(() => closed);

                    // Only the trailing Circle 1, Diameter and Meas arguments are checked, since
                    // the start of the formula may be rewritten.
                    Assert.Contains("\"Circle 1\",\"Diameter\",\"Meas\")", (string)((Worksheet)report.Workbook.Worksheets[1]).Cells[1, 1].Formula);
                    Assert.True(IsVersion(report.ReportVersion, MiroRel.Logic.Core.ObmeVo.GetAddinVersion()));
                    // The project is recorded with its running server's version, which the saved data then holds
                    Assert.Equal("Housing 2024.1.17", string.Join(",", report.ReportSources.SelectMany(w => w.Project).Select(p => p.Name + " " + p.SourceVersion)));
                    report.Workbook.Saved = true;
                    app.Quit();
                }
            });
        }

        [Fact]
        public void CancellingWhileTheInstancesAreLaunchedStopsTheConversion()
        {
            UiThread.Run(() =>
            {
                using (new StandInServer())
                {
                    XlApplication app = StartExcel();
                    IReportWorkbook report = OpenOldWorkbook(app, new RLVersion { Year = 21, Major = 4 }, Control);
                    // A counter rather than a flag, so the test can tell whether the close
                    // callback ran more than once.
                    int closed = 0;
                    IMigrationLegacyController controller = LegacyController(() => closed++);

                    Assert.True(controller.IsMigrationNeeded());
                    controller.LaunchForm();
                    var form = Application.OpenForms.OfType<MigrationLegacyForm>().Single();
                    Click(form, "btnConvert");
                    // The launch is still reading the running instances: Cancel only asks it to stop
                    Click(form, "btnCancel");
                    // Right after Cancel nothing has closed yet; the controller closes later,
                    // which Pump waits for.
                    Assert.Equal(0, closed);
                    Pump(() => closed > 0);

                    // Year 21 shows no stamp was applied, and the count shows OnClose fired
                    // exactly once.
                    Assert.Equal(21, report.ReportVersion.Year);
                    Assert.Equal(1, closed);
                    report.Workbook.Saved = true;
                    app.Quit();
                }
            });
        }

        [Fact]
        public void AWorkbookSavedWithTheApplicationsVersionIsNotConvertedAgain()
        {
            UiThread.Run(() =>
            {
                using (new StandInServer())
                {
                    XlApplication app = StartExcel();
                    // The fill adds the Gearbox workspace with its Housing project, so the
                    // reopened file carries project data along with the current add-in version.
                    IReportWorkbook report = OpenOldWorkbook(app, MiroRel.Logic.Core.ObmeVo.GetAddinVersion(), Control,
                        sheet => ObmeVoApp.App.FindWorkbook((Workbook)sheet.Worksheet.Parent).ProjectData.Workspaces.Add(new LanroVel.Inspector.PWWorkspace { Id = Gearbox, Project = { new LanroVel.Inspector.PWProject("Housing", Housing, "2024.1.17") } }));

                    // With the current version in the file, no conversion is asked for, even
                    // though A1 holds the same control-property formula as the 2021 tests.
                    Assert.False(LegacyController(() => { }).IsMigrationNeeded());
                    report.Workbook.Saved = true;
                    app.Quit();
                }
            });
        }

        [Fact]
        public void OldPieceIdsOf2022AreReplacedByThePiecesTheUserChoosesAfterAPreview()
        {
            UiThread.Run(() =>
            {
                using (new StandInServer())
                {
                    XlApplication app = StartExcel();
                    // The formula and the snapshot get new random piece ids, which the conversion
                    // has to replace.
                    string oldId = Guid.NewGuid().ToString(), oldSnapId = Guid.NewGuid().ToString(), snapId = "PWSNAP_FrontView_" + Guid.NewGuid();
                    string png = Path.Combine(Path.GetTempPath(), snapId + ".png");
                    // A blank 64×48 bitmap, saved under the snapshot id, serves as the snapshot's
                    // picture.
                    new System.Drawing.Bitmap(64, 48).Save(png);
                    IReportWorkbook report = OpenOldWorkbook(app, new RLVersion { Year = 21, Major = 6 }, PieceName.Replace("Housing 001", oldId), sheet =>
                    {
                        // The picture is placed and named after the snapshot id, and the
                        // snapshot's context points at oldSnapId, so the conversion has to find
                        // the snapshot and update it.
                        sheet.Worksheet.Shapes.AddPicture(png, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 40, 64, 48);
                        ((Picture)sheet.Worksheet.Pictures(1)).Name = snapId;
                        sheet.ListSnap.Add(new PWSnap(snapId, new Context { Workspace = Gearbox, Project = Housing, Piece = oldSnapId }));
                    });
                    Workbook book = report.Workbook;
                    bool closed = false;
                    // As ControllersFactory.CreateMigrationController makes it; closing stamps the version
                    // once converted, as MigrationManagerController does.
                    var controller = new MigrationController(report, new MigrationIdsForm(), new MigrationIdsDialog(),
                        new MigrationErrorHandler(new MigrationDialog()), new LaunchInstancesController(report, new LaunchInstancesDialog()), new SnapPreviewForm(), new ClipboardUtil());
                    // This controller stamps through UpdateVersion, again only when the conversion
                    // completed.
                    controller.OnClose += (s, e) =>
                    {
                        if (controller.MigrationWasCompleted())
                        {
                            controller.UpdateVersion();
                        }
                        closed = true;
                    };

                    Assert.True(controller.IsMigrationNeeded());
                    // Registered first because LaunchConfirmationDialog shows the ids dialog
                    // modally.
                    WhenShown<MigrationIdsDialog>(dialog => Click(dialog, "btnOk"));
                    var launch = controller.LaunchConfirmationDialog();
                    // Once the launch task completes, the ids form is open.
                    Pump(() => launch.IsCompleted);
                    MigrationIdsForm form = Application.OpenForms.OfType<MigrationIdsForm>().Single();
                    var grid = (DataGridView)form.Controls.Find("grid", true).Single();
                    // One row per old id, the formula's first and the snapshot's second.
                    Assert.Equal(new[] { oldId, oldSnapId }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["colPieceId"].Value));
                    // OnCellContentClick is protected, so it is called by reflection. This raises
                    // CellContentClick as a click on the cell-value column of row 1, the snapshot
                    // row, which opens the preview form.
                    typeof(DataGridView).GetMethod("OnCellContentClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["colCellValue"].Index, 1) });
                    SnapPreviewForm preview = Application.OpenForms.OfType<SnapPreviewForm>().Single();
                    // The picture goes through the system clipboard, which carries no images under Mono.
                    Assert.True(preview.Visible);
                    // Both old ids are mapped to Housing 002, so the assertions below expect
                    // Housing002 in the formula and in the snapshot context.
                    grid.Rows[0].Cells["colPieceName"].Value = "Housing 002";
                    grid.Rows[1].Cells["colPieceName"].Value = "Housing 002";
                    Click(form, "btnConvert");
                    // lblResult becomes visible when the conversion ends; Cancel then closes the
                    // form, which fires OnClose.
                    Pump(() => form.Controls.Find("lblResult", true).Single().Visible);
                    Click(form, "btnCancel");
                    Pump(() => closed);

                    // The old id in the formula must now be Housing002; Substring(1) skips the
                    // leading '='.
                    Assert.Contains(PieceName.Replace("Housing 001", Housing002).Substring(1), (string)((Worksheet)book.Worksheets[1]).Cells[1, 1].Formula);
                    Assert.Equal(Housing002, report.Sheets[0].ListSnap.Single().Context.Piece);
                    Assert.True(IsVersion(report.ReportVersion, MiroRel.Logic.Core.ObmeVo.GetAddinVersion()));
                    book.Saved = true;
                    app.Quit();
                }
            });
        }

        /// <summary>The message box the add-in asks with, answered with the given button.</summary>
        private static void AnswerMessageBox(DialogResult answer, Action asked = null)
        {
            // The box is matched by type name. asked runs before DialogResult is set, and setting
            // DialogResult closes a modal form, so asked can register the answer for the next form
            // before that form appears.
            WhenShown<Form>(box => box.GetType().Name == "MessageBoxForm", box =>
            {
                asked?.Invoke();
                box.DialogResult = answer;
            });
        }

        [Fact]
        public void SavingWritesTheReportPartWithVersionSnapshotsAndProjects()
        {
            UiThread.Run(() =>
            {
                using (new StandInServer())
                {
                    XlApplication app = StartExcel();
                    string snapId = "PWSNAP_FrontView_" + Guid.NewGuid();
                    string png = Path.Combine(Path.GetTempPath(), snapId + ".png");
                    new System.Drawing.Bitmap(64, 48).Save(png);
                    Workbook book = app.Workbooks.Add();
                    IReportWorkbook report = ObmeVoApp.App.FindWorkbook(book);
                    // A named picture with its snapshot, plus a registered report source, gives
                    // the report part a snapshot and a project to write.
                    report.Sheets[0].Worksheet.Shapes.AddPicture(png, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 0, 64, 48);
                    ((Picture)report.Sheets[0].Worksheet.Pictures(1)).Name = snapId;
                    report.Sheets[0].ListSnap.Add(new PWSnap(snapId, new Context { Workspace = Gearbox, Project = Housing, Piece = Housing002 }));
                    report.RegisterReportSource("C:/Inspections/Gearbox.pwk", Gearbox, Housing, "Housing", "2024.1");
                    string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
                    // Both SaveAs and a plain Save run before the XML part is read from the open
                    // workbook.
                    book.SaveAs(file);
                    book.Save();

                    // Single fails the test if the workbook holds no custom XML part or more than
                    // one.
                    string xml = book.CustomXMLParts.Cast<Microsoft.Office.Core.CustomXMLPart>().Single().XML;
                    RLVersion version = MiroRel.Logic.Core.ObmeVo.GetAddinVersion();
                    // The root element must begin with AddInVersion, with year and major as
                    // attributes.
                    Assert.StartsWith("<ObmeVo><AddInVersion year=\"" + version.Year + "\" major=\"" + version.Major + "\"", xml);
                    Assert.Contains("<ID>" + snapId + "</ID>", xml);
                    // Searching only from ProjectData onward proves the project id is written
                    // there, not just in the snapshot context.
                    Assert.Contains(Housing, xml.Substring(xml.IndexOf("<ProjectData>")));
                    book.Close();
                    // Reopening proves the snapshot's context piece and the version survive a
                    // round trip through the file.
                    report = ObmeVoApp.App.FindWorkbook(((XlWorkbooks)app.Workbooks).Open(file));
                    Assert.Equal(Housing002, report.ListSnap.Single().Context.Piece);
                    Assert.True(IsVersion(report.ReportVersion, MiroRel.Logic.Core.ObmeVo.GetAddinVersion()));
                    app.Quit();
                }
            });
        }

        [Fact]
        public void ClosingAnUnsavedWorkbookAsksToSaveWithTheSaveAsChoicesUntilCancelled()
        {
            UiThread.Run(() =>
            {
                // The save-prompt tests start no StandInServer.
                XlApplication app = StartExcel();
                Workbook book = app.Workbooks.Add();
                ((Worksheet)book.Worksheets[1]).Cells[1, 1].Value = 1;
                string[] choices = null;
                // The chain of answers: Yes to the save prompt opens the save-as dialog, whose
                // combo box items are captured. A Cancel answer is then registered for the prompt
                // that follows, before the dialog itself is cancelled.
                AnswerMessageBox(DialogResult.Yes, () => WhenShown<Form>(f => f.GetType().Name == "DialogForm", dialog =>
                {
                    choices = Descendants(dialog).OfType<ComboBox>().SelectMany(c => c.Items.Cast<object>()).Select(e => e.ToString()).ToArray();
                    AnswerMessageBox(DialogResult.Cancel);
                    dialog.DialogResult = DialogResult.Cancel;
                }));

                book.Close();

                // After the cancel the workbook is still open.
                Assert.Contains(book, app.Workbooks.Cast<Workbook>());
                Assert.Contains("Excel Macro-Enabled Workbook (*.xlsm)", choices);
                Assert.Contains("PDF (*.pdf)", choices);
                book.Saved = true;
                app.Quit();
            });
        }

        [Fact]
        public void DontSaveClosesTheWorkbookWithoutASecondPrompt()
        {
            UiThread.Run(() =>
            {
                XlApplication app = StartExcel();
                Workbook book = app.Workbooks.Add();
                ((Worksheet)book.Worksheets[1]).Cells[1, 1].Value = 1;
                int asked = 0;
                // The application's SavePrompt hook and the add-in's message box both count into
                // asked; the hook always answers true.
                app.SavePrompt = wb => ++asked > 0;
                AnswerMessageBox(DialogResult.No, () => asked++);

                book.Close();

                // A count of one means a single prompt ran, and the No answer still closed the
                // workbook.
                Assert.Equal(1, asked);
                Assert.DoesNotContain(book, app.Workbooks.Cast<Workbook>());
                app.Quit();
            });
        }

        [Fact]
        public void SavingInAnotherFormatThanXlsxOrXlsmIsReportedAsUnsafe()
        {
            UiThread.Run(() =>
            {
                XlApplication app = StartExcel();
                Workbook book = app.Workbooks.Add();
                IReportWorkbook saved = null;
                // The add-in raises OnWorkbookSaved with the report of the workbook just saved.
                ObmeVoApp.App.OnWorkbookSaved += (s, report) => saved = report;

                book.SaveAs(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls"), XlFileFormat.xlExcel8);

                Assert.Same(ObmeVoApp.App.FindWorkbook(book), saved);
                Assert.False(saved.IsSafeFormat());
                // Saving the same workbook again as macro-enabled xlsm makes the same report count
                // as a safe format.
                book.SaveAs(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsm"), XlFileFormat.xlOpenXMLWorkbookMacroEnabled);
                Assert.True(saved.IsSafeFormat());
                app.Quit();
            });
        }
    }
}
