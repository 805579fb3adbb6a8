// Stand-in for Excel's program: ExcelStandIn.exe [add-in.dna…] [workbook…] opens the window, loads
// the add-ins as Excel-DNA does, then opens the workbooks given, or a new empty one.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ExcelStandIn
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => XlApplication.Log("window thread", e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Console.Error.WriteLine("ExcelStandIn: " + e.ExceptionObject);
            bool isAddIn(string a) => a.EndsWith(".dna", StringComparison.OrdinalIgnoreCase);
            // Excel-DNA runs an add-in in a domain whose base directory is the add-in's folder: so does the stand-in.
            var dna = args.FirstOrDefault(isAddIn);
            if (dna != null && AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(Path.GetFullPath(dna)), ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile };
                AppDomain.CreateDomain("Excel-DNA", null, setup).ExecuteAssembly(typeof(Program).Assembly.Location, args);
                return;
            }
            Application.Run(new MainForm(new XlApplication(), args.Where(isAddIn).ToList(), args.Where(a => !isAddIn(a)).ToList()));
        }
    }
}
