using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Ribbon;
using MiroRel.Logic.Core;
using MiroRel.Logic.IO;
using MiroRel.Polyworks;
using MiroRel.UI.Forms;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The ribbon tab as the Excel stand-in loads it from the add-in and clicks it, and the
    /// chart-sheet warning of the application root.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class RibbonTests
    {
        private static XlApplication StartExcelWithAddIn(out Workbook book, out Ribbon ribbon)
        {
            // The workbook is added before the add-in loads, so the add-in starts with a workbook
            // already open; Single requires the add-in to contribute exactly one ribbon.
            var app = new XlApplication();
            book = app.Workbooks.Add();
            app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
            ribbon = app.Ribbons.Single();
            return app;
        }

        private static void QuitUnchanged(XlApplication app)
        {
            foreach (Workbook wb in app.Workbooks)
            {
                wb.Saved = true;
            }
            // Every workbook is marked saved first, so unsaved changes cannot stand in the way of
            // the Quit that is asserted here.
            Assert.True(app.Quit());
        }

        /// <summary>Answers each dialog of this type that shows (the click that opened it waits), until
        /// disposed; then the dialogs answered are disposed, so that none stays among the open forms.</summary>
        private static IDisposable Answering<T>(Action<T> answer) where T : Form
        {
            // Keeps track of dialogs already answered, so a dialog that is still visible on a
            // later tick, for example while it closes, is not answered twice.
            var answered = new HashSet<Form>();
            // A WinForms timer ticks on the UI thread, also inside the modal loop of a dialog
            // shown by the click, and that is how the answer runs while the click waits.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // LastOrDefault takes the most recently opened matching form, so with
                // Answering<Form> the new dialog is picked rather than an older window.
                T form = System.Windows.Forms.Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && !answered.Contains(f));
                // answered.Add returns false for a form already in the set, a second guard against
                // answering twice.
                if (form != null && answered.Add(form)) answer(form);
            };
            // Disposing the returned timer disposes each answered form, so OpenForms keeps no
            // leftovers that a later Answering could pick up.
            timer.Disposed += (s, e) =>
            {
                foreach (Form form in answered)
                {
                    form.Dispose();
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>Runs the test with the user's preferences put back afterwards.</summary>
        private static void KeepingPreferences(Action test)
        {
            // A snapshot of the session's preferences, taken before the test writes any.
            RLPreferences saved = RLPreferencesHelper.LoadFromSession();
            try
            {
                test();
            }
            finally
            {
                // Restored in finally, so a failing assertion still leaves the stored preferences
                // as they were.
                new RLPreferencesWrapper().Write(saved);
            }
        }

        [Fact]
        public void TheTabsButtonsAreEnabledOnlyWithAWorkbookOpenAndFollowTheActiveWorkbook()
        {
            UiThread.Run(() =>
            {
                var app = StartExcelWithAddIn(out Workbook first, out Ribbon ribbon);
                var invalidated = new List<string>();
                // Records each invalidated id; the assertions below check which ids are
                // invalidated and when, including a null id once a second workbook is added.
                ribbon.Invalidated += id => invalidated.Add(id);
                Func<string, bool> enabled = id => ribbon.Enabled(ribbon.Find(id));

                foreach (string id in new[] { "ShowButton", "UpdateDynamicMenu", "MultiPiecesReportDynamicMenu", "ReplacePieceBtn", "UndoBtn", "BtnOptions", "HelpDynamicMenu" })
                {
                    // Every listed control must have a non-empty label, which also requires Find
                    // to resolve each id.
                    Assert.NotEqual("", ribbon.Label(ribbon.Find(id)));
                }
                Assert.True(enabled("UpdateDynamicMenu"));
                ((IPolyworksRibbon)ribbon.AddIn).EnableMultiPiecesReportButton();
                Assert.Equal(new[] { "MultiPiecesReportDynamicMenu" }, invalidated);
                Assert.True(enabled("MultiPiecesReportDynamicMenu"));

                Workbook second = app.Workbooks.Add();
                Assert.Contains(null, invalidated);
                // The multi-piece state follows the active workbook: the new workbook has it
                // disabled, and activating the first workbook again enables it.
                Assert.False(enabled("MultiPiecesReportDynamicMenu"));
                ((XlWorkbook)first).Activate();
                Assert.True(enabled("MultiPiecesReportDynamicMenu"));

                first.Saved = second.Saved = true;
                first.Close();
                second.Close();
                // With no workbook left open, buttons that need one are disabled.
                Assert.False(enabled("UpdateDynamicMenu"));
                Assert.False(enabled("ShowButton"));
                QuitUnchanged(app);
            });
        }

        [Fact]
        public void OptionsSaveTheUpdateOnConnectChoiceAndTheWarningsAndShowThemAgain()
        {
            UiThread.Run(() =>
            {
                KeepingPreferences(() =>
                {
                    var app = StartExcelWithAddIn(out Workbook book, out Ribbon ribbon);
                    // The click waits while the options dialog is open; the answer sets both
                    // choices and presses the accept button.
                    using (Answering<OptionsForm>(form =>
                    {
                        form.AutomaticUpdate = UpdateOnConnectOption.True;
                        form.ResetWarnings = ConfirmType.False;
                        ((Button)form.AcceptButton).PerformClick();
                    }))
                    {
                        ribbon.Click("BtnOptions");
                    }

                    // Read back from storage rather than from the form, to show the choices were
                    // written.
                    RLPreferences saved = new RLPreferencesWrapper().Read();
                    Assert.Equal(UpdateOnConnectOption.True, saved.UpdateOnconnect);
                    Assert.Equal(ConfirmType.False, saved.InsertWarning);
                    // Starting from the opposite values ensures the asserts below see what the
                    // reopened dialog showed, not these initial values.
                    UpdateOnConnectOption shownUpdate = UpdateOnConnectOption.False;
                    ConfirmType shownWarnings = ConfirmType.True;
                    using (Answering<OptionsForm>(form =>
                    {
                        shownUpdate = form.AutomaticUpdate;
                        shownWarnings = form.ResetWarnings;
                        ((Button)form.CancelButton).PerformClick();
                    }))
                    {
                        ribbon.Click("BtnOptions");
                    }

                    Assert.Equal(UpdateOnConnectOption.True, shownUpdate);
                    Assert.Equal(ConfirmType.False, shownWarnings);
                    QuitUnchanged(app);
                });
            });
        }

        [Fact]
        public void AMissingUserGuideIsReportedAndAboutShowsTheVersion()
        {
            UiThread.Run(() =>
            {
                var app = StartExcelWithAddIn(out Workbook book, out Ribbon ribbon);
                string caption = null;
                // Any form type is answered here, so the first new dialog after the click is taken
                // as the report and its caption is captured.
                using (Answering<Form>(box =>
                {
                    caption = box.Text;
                    box.Close();
                }))
                {
                    ribbon.Click("helpUsserGuide");
                }
                // The caption must be the title that the help controller gives its message.
                Assert.Equal(new RibbonHelpController().GetMessageTitle(), caption);

                string version = null;
                using (Answering<AboutForm>(about =>
                {
                    // The version line is found as the label containing "(build"; StartsWith below
                    // leaves the build part free.
                    version = about.Controls.OfType<System.Windows.Forms.Label>().First(l => l.Text.Contains("(build")).Text;
                    about.Close();
                }))
                {
                    ribbon.Click("helpAbout");
                }
                Assert.StartsWith("LanroVel|ObmeVo™ 2026 0.0 for Excel (Inspector)", version);
                QuitUnchanged(app);
            });
        }

        [Fact]
        public void FindAndReplaceWarnsOnAReportUntilConfirmedAndExcelsCommandRunsEachTime()
        {
            UiThread.Run(() =>
            {
                KeepingPreferences(() =>
                {
                    var app = StartExcelWithAddIn(out Workbook book, out Ribbon ribbon);
                    // Preferences are reset to defaults first, so choices saved by earlier runs do
                    // not affect the warning.
                    new RLPreferencesWrapper().Write(new RLPreferences());
                    Worksheet sheet = book.Worksheets[1];
                    // A report formula on the sheet makes this a report workbook, the case in
                    // which the warning is shown.
                    sheet.Cells[1, 1].Formula = "=PW_ReportTableValue(\"Gearbox\",\"Housing\",\"Housing 001\",\"Summary Table\",2,1)";
                    int warnings = 0;
                    // The answer is swapped during the test: the first warning is simply closed,
                    // and later ones are confirmed with the accept button.
                    Action<Form> answer = dialog => dialog.Close();
                    using (Answering<Form>(dialog =>
                    {
                        warnings++;
                        answer(dialog);
                    }))
                    {
                        // Command must return true each time, even when the warning was only
                        // closed.
                        Assert.True(ribbon.Command("FindDialogExcel"));
                        // From here the warning is confirmed; confirming turns the prompt off, so
                        // the third command shows none and the count stays at two.
                        answer = dialog => ((Button)dialog.AcceptButton).PerformClick();
                        Assert.True(ribbon.Command("ReplaceDialog"));
                        Assert.True(ribbon.Command("FindDialogExcel"));
                    }

                    Assert.Equal(2, warnings);
                    Assert.False(new RLPreferencesWrapper().Read().PromptFindReplaceWarning);
                    QuitUnchanged(app);
                });
            });
        }

        [Fact]
        public void AChartSheetAddedToAConnectedWorkbookWarnsOthersDoNot()
        {
            UiThread.Run(() =>
            {
                using (new StandInServer())
                {
                    var app = StartExcelWithAddIn(out Workbook book, out Ribbon ribbon);
                    IReportWorkbook report = ObmeVoApp.App.FindWorkbook(book);
                    ((XlWorkbook)book).Charts.Add();
                    // Before connecting, an added chart sheet is not recorded on the report.
                    Assert.False(report.ExistsChartSheets);

                    // Connected off the test's thread, as the task pane connects; the warning shows on this one.
                    Task.Run(async () => await report.Connect((await new RoutingTable().StartInstanceServer("C:/Inspections/Gearbox.pwk", "Housing")).DataSource)).Wait();
                    string caption = null;
                    // After connecting, adding a chart sheet shows the warning while Charts.Add
                    // runs, so the answer has to be installed beforehand.
                    using (Answering<Form>(box =>
                    {
                        caption = box.Text;
                        box.Close();
                    }))
                    {
                        ((XlWorkbook)book).Charts.Add();
                    }

                    // Once connected, the workbook records that it has chart sheets.
                    Assert.True(report.ExistsChartSheets);
                    // The warning's caption is the RL0037 language resource.
                    Assert.Equal(MiroRel.Resources.Language.language.RL0037, caption);
                    QuitUnchanged(app);
                }
            });
        }
    }
}
