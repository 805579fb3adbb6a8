// Stand-in for Excel's Workbook and Sheets objects (Microsoft.Office.Interop.Excel): a workbook in
// memory with its sheets (worksheets and chart sheets, in tab order), custom XML parts and events,
// saved to and read from the stand-in's own file format (WorkbookFile).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class XlWorkbook : Workbook
    {
        /// <summary>The worksheets and chart sheets, in tab order.</summary>
        private readonly List<object> sheets = new List<object>();
        private bool saved = true;
        private int sheetCounter, chartCounter;

        internal XlWorkbook(XlApplication app, string name)
        {
            App = app;
            Name = name;
            Path = "";
            Sheets = new XlSheets(this, typeof(object));
            Worksheets = new XlSheets(this, typeof(XlWorksheet));
            Charts = new XlSheets(this, typeof(XlChart));
            CustomXMLParts = new XlCustomXMLParts(this);
        }

        internal XlApplication App { get; }
        internal List<XlWorksheet> SheetList => sheets.OfType<XlWorksheet>().ToList();
        internal List<object> TabList => sheets;
        /// <summary>The active sheet: a worksheet or a chart sheet.</summary>
        internal object ActiveTab { get; set; }
        /// <summary>The active worksheet; null while a chart sheet is active.</summary>
        internal XlWorksheet Active { get { return ActiveTab as XlWorksheet; } set { ActiveTab = value; } }
        internal WorkbookEvents_BeforeCloseEventHandler BeforeCloseHandlers => BeforeClose;

        public string Name { get; private set; }
        public string Path { get; private set; }
        public string FullName => Path == "" ? Name : System.IO.Path.Combine(Path, Name);
        public Sheets Sheets { get; }
        /// <summary>The worksheets only.</summary>
        public Sheets Worksheets { get; }
        /// <summary>The chart sheets only (Workbook.Charts).</summary>
        public Sheets Charts { get; }
        public dynamic ActiveSheet => ActiveTab;
        public bool CheckCompatibility { get; set; } = true;
        public bool DoNotPromptForConvert { get; set; }
        public XlFileFormat FileFormat { get; internal set; } = XlFileFormat.xlOpenXMLWorkbook;
        public Microsoft.Office.Core.CustomXMLParts CustomXMLParts { get; }
        public bool MultiUserEditing => false;
        public bool HasVBProject => false;

        public bool Saved
        {
            get { return saved; }
            set { saved = value; App.Changed(); }
        }

        public event WorkbookEvents_BeforeCloseEventHandler BeforeClose;
        public event WorkbookEvents_SheetActivateEventHandler SheetActivate;
        public event WorkbookEvents_NewSheetEventHandler NewSheet;
        public event WorkbookEvents_SheetBeforeDeleteEventHandler SheetBeforeDelete;
        public event WorkbookEvents_AfterSaveEventHandler AfterSave;

        public void Activate() { App.OnMain(() => App.ActivateWorkbook(this)); }

        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            App.CloseWorkbook(this, XlApplication.Arg(SaveChanges), XlApplication.Arg(Filename));
        }

        /// <summary>Saves under its name; a workbook never saved goes to the default folder.</summary>
        public void Save()
        {
            if (Path == "") SaveAs(System.IO.Path.Combine(App.DefaultFilePath, Name + ".xlsx"));
            else Write(FullName, false);
        }

        /// <summary>Saves in the stand-in's own file format, whatever the name or format asked; the
        /// format is only remembered.</summary>
        public void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            var file = XlApplication.Arg(Filename) as string ?? FullName;
            if (XlApplication.Arg(FileFormat) != null) this.FileFormat = (XlFileFormat)Convert.ToInt32(FileFormat);
            Write(System.IO.Path.GetFullPath(file), true);
        }

        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename = null, object Quality = null, object IncludeDocProperties = null,
            object IgnorePrintAreas = null, object From = null, object To = null, object OpenAfterPublish = null, object FixedFormatExtClassPtr = null)
        {
            throw new COMException("The Excel stand-in cannot export PDF or XPS.");
        }

        private void Write(string file, bool saveAsUi)
        {
            App.OnMain(() =>
            {
                var args = XlApplication.Raise(App.WorkbookBeforeSaveHandlers, this, saveAsUi, false);
                if ((bool)args[2]) return;
                WorkbookFile.Write(this, file);
                SetFile(file);
                Saved = true;
                XlApplication.Raise(AfterSave, true);
            });
        }

        internal void SetFile(string file)
        {
            Name = System.IO.Path.GetFileName(file);
            Path = System.IO.Path.GetDirectoryName(file);
            App.Changed();
        }

        internal void Dirty() { Saved = false; }

        /// <summary>Adds a sheet before or after one (by default before the active one), filled as
        /// given, and activates it: NewSheet, then SheetActivate. Null names are Excel's next "SheetN".</summary>
        internal XlWorksheet AddSheet(object before, object after, string name = null, Action<XlWorksheet> fill = null)
        {
            var sheet = new XlWorksheet(this, name ?? "Sheet" + ++sheetCounter);
            fill?.Invoke(sheet);
            Insert(sheet, before, after);
            App.AddSheet(sheet);
            Dirty();
            XlApplication.Raise(NewSheet, sheet);
            ActivateSheet(sheet);
            return sheet;
        }

        /// <summary>Adds a chart sheet ("ChartN") as a sheet is added: NewSheet, then SheetActivate.</summary>
        internal XlChart AddChart(object before, object after)
        {
            var chart = new XlChart(this, "Chart" + ++chartCounter);
            Insert(chart, before, after);
            Dirty();
            XlApplication.Raise(NewSheet, chart);
            ActivateSheet(chart);
            return chart;
        }

        /// <summary>Before or after a sheet, by default before the active one.</summary>
        private void Insert(object sheet, object before, object after)
        {
            int at = before != null ? sheets.IndexOf(before) : after != null ? sheets.IndexOf(after) + 1 : ActiveTab != null ? sheets.IndexOf(ActiveTab) : sheets.Count;
            sheets.Insert(at, sheet);
        }

        /// <summary>Adds a sheet read from a file (no events).</summary>
        internal XlWorksheet LoadSheet(string name)
        {
            var sheet = new XlWorksheet(this, name);
            sheets.Add(sheet);
            sheetCounter++;
            App.AddSheet(sheet);
            return sheet;
        }

        /// <summary>Adds a chart sheet read from a file (no events).</summary>
        internal XlChart LoadChart(string name)
        {
            var chart = new XlChart(this, name);
            sheets.Add(chart);
            chartCounter++;
            return chart;
        }

        internal void ActivateSheet(object sheet)
        {
            if (ActiveTab == sheet) return;
            ActiveTab = sheet;
            App.Changed();
            XlApplication.Raise(SheetActivate, sheet);
        }

        /// <summary>Worksheet.Delete or Chart.Delete: SheetBeforeDelete, then gone; a neighbour becomes active.</summary>
        internal void DeleteSheet(object sheet)
        {
            if (sheets.Count == 1) throw new COMException("A workbook must contain at least one visible worksheet.");
            XlApplication.Raise(SheetBeforeDelete, sheet);
            int at = sheets.IndexOf(sheet);
            sheets.Remove(sheet);
            if (sheet is XlWorksheet worksheet) App.RemoveSheet(worksheet);
            Dirty();
            if (ActiveTab == sheet) ActivateSheet(sheets[Math.Min(at, sheets.Count - 1)]);
        }

        /// <summary>The worksheet of this name.</summary>
        internal XlWorksheet Find(string name)
        {
            return FindTab(name) as XlWorksheet;
        }

        /// <summary>The worksheet or chart sheet of this name.</summary>
        internal object FindTab(string name)
        {
            return sheets.FirstOrDefault(s => string.Equals(TabName(s), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Throws unless the name is one Excel lets this sheet take: 1 to 31 characters, none
        /// of :\/?*[], and no other sheet's name.</summary>
        internal void CheckTabName(object sheet, string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length > 31 || name.IndexOfAny(@":\/?*[]".ToCharArray()) >= 0)
                throw new COMException("The sheet name is not valid: " + name);
            var other = FindTab(name);
            if (other != null && other != sheet) throw new COMException("That name is already taken: " + name);
        }

        internal static string TabName(object sheet)
        {
            return (sheet as XlWorksheet)?.Name ?? ((XlChart)sheet).Name;
        }
    }

    /// <summary>Workbook.Sheets (all sheets), Workbook.Worksheets or Workbook.Charts: the sheets of
    /// one kind, in tab order.</summary>
    public class XlSheets : Sheets
    {
        private readonly XlWorkbook book;
        private readonly Type kind;

        internal XlSheets(XlWorkbook book, Type kind)
        {
            this.book = book;
            this.kind = kind;
        }

        private List<object> Items => book.TabList.Where(kind.IsInstanceOfType).ToList();

        public int Count => Items.Count;

        /// <summary>A sheet by 1-based position or name.</summary>
        public dynamic this[object Index]
        {
            get
            {
                var sheet = Index is string name ? book.FindTab(name) : Items.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (sheet == null || !kind.IsInstanceOfType(sheet)) throw new COMException("Invalid index.", unchecked((int)0x8002000B));
                return sheet;
            }
        }

        /// <summary>Adds Count worksheets, or chart sheets to Charts (1 by default); returns the last, which is active.</summary>
        public dynamic Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            return book.App.OnMain(() =>
            {
                var before = XlApplication.Arg(Before);
                var after = XlApplication.Arg(After);
                object sheet = null;
                for (int i = XlApplication.Arg(Count) == null ? 1 : Convert.ToInt32(Count); i > 0; i--)
                {
                    var at = before == null && after != null ? sheet ?? after : null;
                    sheet = kind == typeof(XlChart) ? (object)book.AddChart(before, at) : book.AddSheet(before, at);
                }
                return sheet;
            });
        }

        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }
}
