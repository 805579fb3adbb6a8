// Stand-in for Excel's Application object and its Workbooks collection (Microsoft.Office.Interop.Excel),
// held in memory, and for the part Excel plays for Excel-DNA (IExcelDnaHost): calculation of cells,
// the macro queue, task panes. It works without a window (tests create it in-process); the window
// (MainForm) is a view over it. One application per process: it is what ExcelDnaUtil.Application answers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    public class XlApplication : Application, IExcelDnaHost
    {
        private readonly List<XlWorkbook> books = new List<XlWorkbook>();
        private readonly Dictionary<IntPtr, XlWorksheet> sheetsById = new Dictionary<IntPtr, XlWorksheet>();
        private readonly HashSet<Cell> calculating = new HashSet<Cell>();
        private XlWorkbook active;
        private XlCalculation calculation = XlCalculation.xlCalculationAutomatic;
        private bool interactive = true;
        private SynchronizationContext ui;
        private Thread uiThread;
        private int version, bookCounter;

        /// <summary>Worksheet functions of the loaded add-ins, by name.</summary>
        internal readonly Dictionary<string, Udf> Functions = new Dictionary<string, Udf>(StringComparer.OrdinalIgnoreCase);
        /// <summary>What Picture.Copy or Range.Copy put aside for the next paste.</summary>
        internal object Clipboard;

        public XlApplication()
        {
            Workbooks = new XlWorkbooks(this);
            ExcelDnaUtil.Application = this;
            ExcelDnaUtil.WindowHandle = IntPtr.Zero;
            ExcelDnaHost.Host = this;
        }

        /// <summary>The ribbons of the loaded add-ins.</summary>
        public List<Ribbon> Ribbons { get; } = new List<Ribbon>();
        /// <summary>Task panes created through CustomTaskPaneFactory, with the workbook whose window shows them.</summary>
        public Dictionary<TaskPane, Workbook> TaskPanes { get; } = new Dictionary<TaskPane, Workbook>();
        /// <summary>Counts changes a window has to show.</summary>
        public int Version => version;
        /// <summary>Set by the window while a cell is being edited: Interactive cannot be set then.</summary>
        public bool EditMode { get; set; }
        /// <summary>Asks whether to save a changed workbook being closed; false cancels the close. No window: no question.</summary>
        public Func<XlWorkbook, bool> SavePrompt { get; set; }

        /// <summary>
        /// Makes the calling thread Excel's main thread: queued macros and recalculations are posted to
        /// this context, and calls that change workbooks from other threads are run on it. Without it
        /// they run on the calling thread at once.
        /// </summary>
        public void AttachWindow(SynchronizationContext context, IntPtr handle)
        {
            ui = context;
            uiThread = Thread.CurrentThread;
            ExcelDnaUtil.WindowHandle = handle;
        }

        /// <summary>Loads the add-in a .dna file names (see AddIn).</summary>
        public void LoadAddIn(string dnaPath) { AddIn.Load(this, dnaPath); }

        /// <summary>Loads an add-in assembly as Excel-DNA does.</summary>
        public void LoadAddIn(Assembly assembly) { AddIn.Load(this, assembly); }

        /// <summary>Closes every workbook, each made active first (false when one refuses), and disconnects the COM add-ins.</summary>
        public bool Quit()
        {
            foreach (var wb in books.ToList())
            {
                // Excel shows each workbook as it closes it: close handlers see it as the active one.
                ActivateWorkbook(wb);
                if (!CloseWorkbook(wb, null, null)) return false;
            }
            Array custom = new object[0];
            foreach (var addIn in ExcelDnaHost.ComAddIns.ToList())
            {
                Catch("OnBeginShutdown", () => addIn.OnBeginShutdown(ref custom));
                Catch("OnDisconnection", () => addIn.OnDisconnection(ExcelDna.Integration.Extensibility.ext_DisconnectMode.ext_dm_HostShutdown, ref custom));
                ExcelDnaHost.ComAddIns.Remove(addIn);
            }
            return true;
        }

        #region Application

        public Workbook ActiveWorkbook => active;
        public Workbooks Workbooks { get; }
        public Range ActiveCell => active?.Active?.ActiveCell;
        public dynamic ActiveSheet => active?.ActiveTab;
        public dynamic Selection => active?.Active?.Selection;
        public bool ScreenUpdating { get; set; } = true;
        public bool DisplayAlerts { get; set; } = true;
        public XlMousePointer Cursor { get; set; } = XlMousePointer.xlDefault;
        public string DefaultFilePath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public XlCalculation Calculation
        {
            get { return calculation; }
            set
            {
                OnMain(() =>
                {
                    calculation = value;
                    if (value != XlCalculation.xlCalculationManual) CalculateDirty(books.SelectMany(b => b.SheetList).ToList());
                });
            }
        }

        public bool Interactive
        {
            get { return interactive; }
            set
            {
                if (EditMode) throw new COMException("Excel is in cell edit mode.", unchecked((int)0x800AC472));
                interactive = value;
            }
        }

        public XlCutCopyMode CutCopyMode
        {
            get { return Clipboard == null ? 0 : XlCutCopyMode.xlCopy; }
            set { if (value == 0) Clipboard = null; }
        }

        public event AppEvents_NewWorkbookEventHandler NewWorkbook;
        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;

        internal AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSaveHandlers => WorkbookBeforeSave;

        #endregion

        #region Workbooks

        internal List<XlWorkbook> Books => books;

        /// <summary>A new workbook (Workbooks.Add): NewWorkbook, then WorkbookActivate, before it returns.</summary>
        internal XlWorkbook AddWorkbook(string template)
        {
            return OnMain(() =>
            {
                var wb = new XlWorkbook(this, "Book" + ++bookCounter);
                if (template != null) WorkbookFile.Read(wb, template);
                else wb.AddSheet(null, null);
                return Track(wb, NewWorkbook);
            });
        }

        /// <summary>Opens a workbook file (Workbooks.Open): WorkbookOpen, then WorkbookActivate.</summary>
        internal XlWorkbook OpenWorkbook(string path)
        {
            return OnMain(() =>
            {
                var full = System.IO.Path.GetFullPath(path);
                var open = books.FirstOrDefault(b => string.Equals(b.FullName, full, StringComparison.OrdinalIgnoreCase));
                if (open != null)
                {
                    ActivateWorkbook(open);
                    return open;
                }
                var wb = new XlWorkbook(this, System.IO.Path.GetFileName(full));
                WorkbookFile.Read(wb, full);
                wb.SetFile(full);
                return Track(wb, WorkbookOpen);
            });
        }

        /// <summary>A workbook just made or read joins the open ones, calculated and unchanged; the event given, then WorkbookActivate.</summary>
        private XlWorkbook Track(XlWorkbook wb, Delegate arrived)
        {
            books.Add(wb);
            CalculateVolatile(wb);
            wb.Saved = true;
            Raise(arrived, wb);
            ActivateWorkbook(wb);
            Changed();
            return wb;
        }

        internal void ActivateWorkbook(XlWorkbook wb)
        {
            if (active == wb) return;
            active = wb;
            Changed();
            if (wb != null) Raise(WorkbookActivate, wb);
        }

        /// <summary>Workbook.Close: BeforeClose events (either may cancel), saving as asked, then gone.</summary>
        internal bool CloseWorkbook(XlWorkbook wb, object saveChanges, object fileName)
        {
            return OnMain(() =>
            {
                var args = Raise(wb.BeforeCloseHandlers, false);
                if ((bool)args[0]) return false;
                args = Raise(WorkbookBeforeClose, wb, false);
                if ((bool)args[1]) return false;
                if (saveChanges is bool save)
                {
                    if (save && fileName is string name) wb.SaveAs(name);
                    else if (save) wb.Save();
                }
                else if (!wb.Saved && DisplayAlerts && SavePrompt != null && !SavePrompt(wb))
                {
                    return false;
                }
                foreach (var sheet in wb.SheetList.ToList()) RemoveSheet(sheet);
                books.Remove(wb);
                if (active == wb) ActivateWorkbook(books.LastOrDefault());
                foreach (var pane in TaskPanes.Where(p => p.Value == wb).Select(p => p.Key).ToList()) pane.Delete();
                Changed();
                return true;
            });
        }

        internal void AddSheet(XlWorksheet sheet)
        {
            lock (sheetsById) sheetsById[sheet.SheetId] = sheet;
        }

        /// <summary>A sheet leaves: the observables its cells called forget them.</summary>
        internal void RemoveSheet(XlWorksheet sheet)
        {
            foreach (var entry in sheet.CellEntries().Where(e => e.Value.Formula != null))
            {
                using (ExcelDnaHost.Calculating(sheet.Reference(entry.Key.Item1, entry.Key.Item2))) { }
            }
            lock (sheetsById) sheetsById.Remove(sheet.SheetId);
        }

        #endregion

        #region Calculation

        /// <summary>Calculates one formula cell; a sheet that may not calculate (or manual calculation,
        /// for a cell not just entered) leaves it to be calculated later.</summary>
        internal void Calculate(XlWorksheet sheet, int row, int column, bool entered)
        {
            var cell = sheet.Get(row, column);
            if (cell?.Formula == null) return;
            if (!sheet.EnableCalculation || (!entered && calculation == XlCalculation.xlCalculationManual))
            {
                cell.Dirty = true;
                return;
            }
            lock (calculating)
            {
                if (!calculating.Add(cell))
                {
                    cell.Again = true;
                    return;
                }
            }
            try
            {
                do
                {
                    cell.Again = false;
                    var refs = new List<Area>();
                    bool isVolatile;
                    object value;
                    using (ExcelDnaHost.Calculating(sheet.Reference(row, column)))
                    {
                        value = new Evaluator(this, sheet, refs).Evaluate(cell.Formula, out isVolatile);
                    }
                    cell.Value = value;
                    cell.Refs = refs;
                    cell.Volatile = isVolatile;
                    cell.Dirty = false;
                }
                while (cell.Again);
            }
            finally
            {
                lock (calculating) calculating.Remove(cell);
            }
            Changed();
        }

        /// <summary>Calculates the formula cells that refer to the changed cells, and theirs in turn;
        /// after entries, the volatile cells of every workbook too.</summary>
        internal void Propagate(IEnumerable<Tuple<XlWorksheet, int, int>> changed, bool withVolatile)
        {
            var formulas = books.SelectMany(b => b.SheetList).SelectMany(s => s.CellEntries()
                .Where(e => e.Value.Formula != null).Select(e => Tuple.Create(s, e.Key.Item1, e.Key.Item2, e.Value))).ToList();
            var done = new HashSet<Cell>();
            var queue = new Queue<Tuple<XlWorksheet, int, int>>(changed);
            if (withVolatile)
            {
                foreach (var f in formulas.Where(f => f.Item4.Volatile && done.Add(f.Item4)))
                {
                    Calculate(f.Item1, f.Item2, f.Item3, false);
                    queue.Enqueue(Tuple.Create(f.Item1, f.Item2, f.Item3));
                }
            }
            while (queue.Count > 0)
            {
                var c = queue.Dequeue();
                foreach (var f in formulas.Where(f => f.Item4.Refs != null && f.Item4.Refs.Any(a => a.Contains(c.Item1, c.Item2, c.Item3)) && done.Add(f.Item4)))
                {
                    Calculate(f.Item1, f.Item2, f.Item3, false);
                    queue.Enqueue(Tuple.Create(f.Item1, f.Item2, f.Item3));
                }
            }
        }

        /// <summary>Calculates the cells of the sheets left to be calculated, now calculation is on again.</summary>
        internal void CalculateDirty(IEnumerable<XlWorksheet> sheets)
        {
            var dirty = new List<Tuple<XlWorksheet, int, int>>();
            foreach (var sheet in sheets.Where(s => s.EnableCalculation))
            {
                foreach (var e in sheet.CellEntries().Where(e => e.Value.Dirty))
                {
                    Calculate(sheet, e.Key.Item1, e.Key.Item2, true);
                    dirty.Add(Tuple.Create(sheet, e.Key.Item1, e.Key.Item2));
                }
            }
            if (dirty.Count > 0) Propagate(dirty, false);
        }

        /// <summary>On load, volatile functions calculate (the file's values stand for the others).</summary>
        private void CalculateVolatile(XlWorkbook wb)
        {
            foreach (var sheet in wb.SheetList)
            {
                foreach (var e in sheet.CellEntries().Where(e => e.Value.Formula != null && Evaluator.IsVolatile(this, e.Value.Formula)))
                {
                    Calculate(sheet, e.Key.Item1, e.Key.Item2, false);
                }
            }
        }

        #endregion

        #region IExcelDnaHost

        string IExcelDnaHost.SheetName(ExcelReference reference)
        {
            var sheet = Sheet(reference);
            return "[" + sheet.Book.Name + "]" + sheet.Name;
        }

        object IExcelDnaHost.GetValue(ExcelReference reference)
        {
            var sheet = Sheet(reference);
            if (reference.RowFirst == reference.RowLast && reference.ColumnFirst == reference.ColumnLast)
            {
                return sheet.Get(reference.RowFirst + 1, reference.ColumnFirst + 1)?.Value ?? ExcelEmpty.Value;
            }
            var values = new object[reference.RowLast - reference.RowFirst + 1, reference.ColumnLast - reference.ColumnFirst + 1];
            for (int r = 0; r < values.GetLength(0); r++)
            {
                for (int c = 0; c < values.GetLength(1); c++)
                {
                    values[r, c] = sheet.Get(reference.RowFirst + r + 1, reference.ColumnFirst + c + 1)?.Value ?? ExcelEmpty.Value;
                }
            }
            return values;
        }

        void IExcelDnaHost.QueueAsMacro(SendOrPostCallback callback, object state)
        {
            if (ui != null) ui.Post(callback, state);
            else callback(state);
        }

        void IExcelDnaHost.Recalculate(ExcelReference reference)
        {
            XlWorksheet sheet;
            lock (sheetsById) sheetsById.TryGetValue(reference.SheetId, out sheet);
            if (sheet == null) return;
            SendOrPostCallback recalculate = state =>
            {
                Calculate(sheet, reference.RowFirst + 1, reference.ColumnFirst + 1, false);
                Propagate(new[] { Tuple.Create(sheet, reference.RowFirst + 1, reference.ColumnFirst + 1) }, false);
            };
            ((IExcelDnaHost)this).QueueAsMacro(recalculate, null);
        }

        void IExcelDnaHost.TaskPaneChanged(CustomTaskPane pane)
        {
            var taskPane = (TaskPane)pane;
            if (taskPane.Deleted) TaskPanes.Remove(taskPane);
            else if (!TaskPanes.ContainsKey(taskPane)) TaskPanes[taskPane] = active;
            Changed();
        }

        private XlWorksheet Sheet(ExcelReference reference)
        {
            lock (sheetsById)
            {
                XlWorksheet sheet;
                if (!sheetsById.TryGetValue(reference.SheetId, out sheet)) throw new ArgumentException("The reference's sheet is gone.");
                return sheet;
            }
        }

        #endregion

        #region Helpers

        internal void Changed() { Interlocked.Increment(ref version); }

        /// <summary>Runs the call on Excel's main thread, as COM calls from other threads are.</summary>
        internal void OnMain(Action action)
        {
            OnMain(() => { action(); return true; });
        }

        internal T OnMain<T>(Func<T> call)
        {
            if (ui == null || Thread.CurrentThread == uiThread) return call();
            T result = default(T);
            Exception error = null;
            ui.Send(state =>
            {
                try { result = call(); }
                catch (Exception e) { error = e; }
            }, null);
            if (error != null) throw error;
            return result;
        }

        /// <summary>Raises an event as Excel does: each handler's exception is logged and swallowed.
        /// Returns the arguments, with what handlers wrote into ref parameters.</summary>
        internal static object[] Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null) return args;
            foreach (var handler in handlers.GetInvocationList())
            {
                try { handler.DynamicInvoke(args); }
                catch (TargetInvocationException e) { Log(handler.Method.Name, e.InnerException); }
            }
            return args;
        }

        internal static void Catch(string what, Action call)
        {
            try { call(); }
            catch (Exception e) { Log(what, e is TargetInvocationException ? e.InnerException : e); }
        }

        /// <summary>What an add-in callback threw: Excel swallows it, the stand-in writes it to stderr.</summary>
        internal static void Log(string what, Exception e)
        {
            Console.Error.WriteLine("ExcelStandIn: " + what + ": " + e);
        }

        internal static object Arg(object value) { return value is Missing ? null : value; }

        #endregion
    }

    public class XlWorkbooks : Workbooks
    {
        private readonly XlApplication app;

        internal XlWorkbooks(XlApplication app) { this.app = app; }

        public int Count => app.Books.Count;

        /// <summary>A workbook by 1-based position or name.</summary>
        public Workbook this[object Index]
        {
            get
            {
                var wb = Index is string name ? app.Books.FirstOrDefault(b => string.Equals(b.Name, name, StringComparison.OrdinalIgnoreCase))
                    : app.Books.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (wb == null) throw new COMException("Subscript out of range", unchecked((int)0x8002000B));
                return wb;
            }
        }

        public Workbook Add(object Template = null) { return app.AddWorkbook(XlApplication.Arg(Template) as string); }

        public Workbook Open(string Filename) { return app.OpenWorkbook(Filename); }

        public IEnumerator GetEnumerator() { return app.Books.ToList().GetEnumerator(); }
    }
}
