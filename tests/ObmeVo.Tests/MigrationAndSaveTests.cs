using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ExcelStandIn;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using MiroRel.UI.Forms.Premigration;
using Xunit;
using Application = System.Windows.Forms.Application;
using Button = System.Windows.Forms.Button;

namespace ObmeVo.Tests
{
    /// <summary>
    /// Workbooks of older versions converted through the migration controllers with their views
    /// (J20), and the save handling of the application's save and close events (J21), in the
    /// Excel stand-in with the add-in loaded.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class MigrationAndSaveTests
    {
        private const string PieceName = "=PW_PieceProperty(\"Gearbox\",\"Housing\",\"Housing 001\",\"Piece Name\")";

        private static XlApplication StartExcel()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var app = new XlApplication();
            app.LoadAddIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ObmeVoForExcel_Inspector.dna"));
            return app;
        }

        /// <summary>
        /// A workbook written by the given version of the add-in: saved with that version in its
        /// report part, closed and opened again.
        /// </summary>
        private static IReportWorkbook OpenOldWorkbook(XlApplication app, RLVersion version, params string[] formulas)
        {
            Workbook book = app.Workbooks.Add();
            Worksheet ws = book.Worksheets[1];
            for (int i = 0; i < formulas.Length; i++)
            {
                ws.Cells[i + 1, 1].Formula = formulas[i];
            }
            ObmeVoApp.App.FindWorkbook(book).ReportVersion = version;
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            book.SaveAs(file);
            book.Close();
            return ObmeVoApp.App.FindWorkbook(((XlWorkbooks)app.Workbooks).Open(file));
        }

        /// <summary>Processes the window messages until the condition holds.</summary>
        private static void Pump(Func<bool> until)
        {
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
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    timer.Stop();
                    answer(form);
                }
            };
            timer.Start();
        }

        private static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true).Single()).PerformClick();
        }

        private static bool IsVersion(RLVersion version, RLVersion expected)
        {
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
                new LaunchInstancesController(ObmeVoApp.App.ActiveWorkbook, null));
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
            using (new StandInServer())
            {
                XlApplication app = StartExcel();
                IReportWorkbook report = OpenOldWorkbook(app, new RLVersion { Year = 20, Major = 1 }, PieceName);
                Worksheet ws = report.Workbook.Worksheets[1];
                bool closed = false;
                IMigrationLegacyController controller = LegacyController(() => closed = true);

                Assert.True(controller.IsMigrationNeeded());
                controller.LaunchForm();
                WhenShown<MigrationDialog>(dialog => Click(dialog, "btnOk"));
                Click(Application.OpenForms.OfType<MigrationLegacyForm>().Single(), "btnConvert");
                Pump(() => closed);

                Assert.StartsWith("=IFERROR(" + PieceName.Substring(1), ws.Cells[1, 1].Formula);
                Assert.True(IsVersion(report.ReportVersion, MiroRel.Logic.Core.ObmeVo.GetAddinVersion()));
                Assert.Empty(Application.OpenForms.OfType<MigrationLegacyForm>());
                report.Workbook.Saved = true;
                app.Quit();
            }
        }
    }
}
