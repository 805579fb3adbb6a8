// Stand-in for the Excel-DNA library (ExcelDna.Integration): the members the add-in calls, nothing more.
// Excel-DNA hosts .NET add-ins inside Excel; here the Excel stand-in program (stubs/Excel) is the host
// and hands this library the application, window and calculation it runs (ExcelDnaHost below).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ExcelDna.Integration
{
    public interface IExcelAddIn
    {
        void AutoOpen();
        void AutoClose();
    }

    public class ExcelComAddIn
    {
        public virtual void OnConnection(object Application, Extensibility.ext_ConnectMode ConnectMode, object AddInInst, ref Array custom) { }
        public virtual void OnDisconnection(Extensibility.ext_DisconnectMode RemoveMode, ref Array custom) { }
        public virtual void OnAddInsUpdate(ref Array custom) { }
        public virtual void OnStartupComplete(ref Array custom) { }
        public virtual void OnBeginShutdown(ref Array custom) { }
    }

    public static class ExcelComAddInHelper
    {
        /// <summary>Connects the add-in as Excel connects a COM add-in loaded after its start.</summary>
        public static void LoadComAddIn(ExcelComAddIn addIn)
        {
            Array custom = new object[0];
            addIn.OnConnection(ExcelDnaUtil.Application, Extensibility.ext_ConnectMode.ext_cm_AfterStartup, null, ref custom);
            addIn.OnAddInsUpdate(ref custom);
            addIn.OnStartupComplete(ref custom);
            ExcelDnaHost.ComAddIns.Add(addIn);
        }
    }

    public static class ExcelDnaUtil
    {
        public static object Application { get; set; }
        public static IntPtr WindowHandle { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute
    {
        public string Description { get; set; }
        public bool IsMacroType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class ExcelArgumentAttribute : Attribute
    {
        public ExcelArgumentAttribute(string description) { Description = description; }
        public string Description { get; set; }
        public bool AllowReference { get; set; }
    }

    /// <summary>A block of cells of one sheet; rows and columns count from 0.</summary>
    public class ExcelReference
    {
        public ExcelReference(int rowFirst, int rowLast, int columnFirst, int columnLast, IntPtr sheetId)
        {
            RowFirst = rowFirst; RowLast = rowLast; ColumnFirst = columnFirst; ColumnLast = columnLast; SheetId = sheetId;
        }

        public int RowFirst { get; }
        public int RowLast { get; }
        public int ColumnFirst { get; }
        public int ColumnLast { get; }
        public IntPtr SheetId { get; }

        /// <summary>The value of a single cell (ExcelEmpty when empty), or object[,] for a block.</summary>
        public object GetValue() { return ExcelDnaHost.Host.GetValue(this); }

        public override bool Equals(object obj)
        {
            return obj is ExcelReference r && r.SheetId == SheetId && r.RowFirst == RowFirst && r.RowLast == RowLast
                && r.ColumnFirst == ColumnFirst && r.ColumnLast == ColumnLast;
        }

        public override int GetHashCode() { return SheetId.GetHashCode() ^ (RowFirst * 16384 + ColumnFirst); }
    }

    public static class XlCall
    {
        public const int xlfCaller = 89;
        public const int xlSheetNm = 0x4000 | 5;

        /// <summary>xlfCaller: the cell being calculated; xlSheetNm: "[Book]Sheet" of the given reference.</summary>
        public static object Excel(int xlFunction, params object[] parameters)
        {
            switch (xlFunction)
            {
                case xlfCaller:
                    var calculation = ExcelDnaHost.Current;
                    if (calculation == null) throw new InvalidOperationException("xlfCaller outside a calculation");
                    return calculation.Cell;
                case xlSheetNm:
                    return ExcelDnaHost.Host.SheetName((ExcelReference)parameters[0]);
            }
            throw new NotSupportedException("XlCall.Excel " + xlFunction);
        }
    }

    /// <summary>An Excel error value; a class here, so that each value carries the text a cell shows.</summary>
    public sealed class ExcelError
    {
        public static readonly ExcelError ExcelErrorValue = new ExcelError("#VALUE!");
        public static readonly ExcelError ExcelErrorNA = new ExcelError("#N/A");
        public static readonly ExcelError ExcelErrorName = new ExcelError("#NAME?");
        public static readonly ExcelError ExcelErrorRef = new ExcelError("#REF!");
        private readonly string text;
        private ExcelError(string text) { this.text = text; }

        /// <summary>The error written as text ("#N/A"), or null.</summary>
        public static ExcelError Parse(string text)
        {
            return new[] { ExcelErrorValue, ExcelErrorNA, ExcelErrorName, ExcelErrorRef }.FirstOrDefault(e => e.text == text);
        }
        public override string ToString() { return text; }
    }

    public sealed class ExcelEmpty
    {
        public static readonly ExcelEmpty Value = new ExcelEmpty();
        private ExcelEmpty() { }
    }

    /// <summary>What a worksheet function gets for an argument the formula leaves out.</summary>
    public sealed class ExcelMissing
    {
        public static readonly ExcelMissing Value = new ExcelMissing();
        private ExcelMissing() { }
    }

    public delegate void ExcelAction();
    public delegate IExcelObservable ExcelObservableSource();

    public interface IExcelObservable
    {
        IDisposable Subscribe(IExcelObserver observer);
    }

    public interface IExcelObserver
    {
        void OnCompleted();
        void OnError(Exception exception);
        void OnNext(object value);
    }

    public static class ExcelAsyncUtil
    {
        /// <summary>
        /// One observable per function name and arguments: the first call subscribes, each OnNext
        /// stores the value and has the host recalculate the cells that called; a call returns the
        /// stored value, #N/A before the first one.
        /// </summary>
        public static object Observe(string callerFunctionName, object callerParameters, ExcelObservableSource observableSource)
        {
            var key = callerFunctionName + "|" + string.Join("|", (callerParameters as object[] ?? new[] { callerParameters })
                .Select(p => p == null ? "" : p.GetType().Name + ":" + p));
            Observation observation;
            bool isNew = false;
            lock (ExcelDnaHost.Observations)
            {
                if (!ExcelDnaHost.Observations.TryGetValue(key, out observation))
                {
                    observation = ExcelDnaHost.Observations[key] = new Observation(key);
                    isNew = true;
                }
                var calculation = ExcelDnaHost.Current;
                if (calculation != null)
                {
                    observation.Callers.Add(calculation.Cell);
                    calculation.Used.Add(observation);
                }
            }
            if (isNew) observation.Subscription = observableSource().Subscribe(observation);
            return observation.Value;
        }

        public static void QueueAsMacro(ExcelAction action)
        {
            QueueAsMacro(state => action(), null);
        }

        /// <summary>Runs the callback on Excel's main thread, later; inline when no host is set.</summary>
        public static void QueueAsMacro(SendOrPostCallback callback, object state)
        {
            SendOrPostCallback run = s =>
            {
                try { callback(s); }
                catch (Exception e) { Console.Error.WriteLine("QueueAsMacro: " + e); }
            };
            if (ExcelDnaHost.Host == null) run(state);
            else ExcelDnaHost.Host.QueueAsMacro(run, state);
        }
    }

    internal sealed class Observation : IExcelObserver
    {
        internal Observation(string key) { Key = key; }
        internal readonly string Key;
        internal readonly HashSet<ExcelReference> Callers = new HashSet<ExcelReference>();
        internal IDisposable Subscription;
        internal volatile object Value = ExcelError.ExcelErrorNA;

        public void OnNext(object value)
        {
            Value = value;
            // A value given while subscribing is what the first call returns; as for a later value,
            // the host then calculates the calling cells once more, after the current calculation.
            if (ExcelDnaHost.Host == null) return;
            ExcelReference[] callers;
            lock (ExcelDnaHost.Observations) callers = Callers.ToArray();
            foreach (var cell in callers) ExcelDnaHost.Host.Recalculate(cell);
        }

        public void OnError(Exception exception) { OnNext(ExcelError.ExcelErrorValue); }

        public void OnCompleted() { }
    }

    /// <summary>
    /// Not part of Excel-DNA: how the host program (the Excel stand-in) plays Excel for this library.
    /// </summary>
    public interface IExcelDnaHost
    {
        /// <summary>"[Book]Sheet" of the reference's sheet.</summary>
        string SheetName(ExcelReference reference);
        object GetValue(ExcelReference reference);
        /// <summary>Runs the callback on Excel's main thread when Excel is ready for it.</summary>
        void QueueAsMacro(SendOrPostCallback callback, object state);
        /// <summary>Calculates the cell again (an observable it called has a new value).</summary>
        void Recalculate(ExcelReference cell);
        /// <summary>A task pane was created, shown, hidden or deleted.</summary>
        void TaskPaneChanged(CustomUI.CustomTaskPane pane);
    }

    /// <summary>Not part of Excel-DNA: the host program's hold on this library.</summary>
    public static class ExcelDnaHost
    {
        public static IExcelDnaHost Host { get; set; }

        /// <summary>The COM add-ins loaded by ExcelComAddInHelper, to be disconnected when Excel quits.</summary>
        public static readonly List<ExcelComAddIn> ComAddIns = new List<ExcelComAddIn>();

        internal static readonly Dictionary<string, Observation> Observations = new Dictionary<string, Observation>();

        [ThreadStatic] private static Stack<Calculation> calculations;

        internal static Calculation Current { get { return calculations != null && calculations.Count > 0 ? calculations.Peek() : null; } }

        /// <summary>
        /// Brackets the calculation of a cell: xlfCaller answers that cell, and when it ends, the
        /// observables the cell no longer calls forget it; one no cell calls is unsubscribed.
        /// </summary>
        public static IDisposable Calculating(ExcelReference cell)
        {
            if (calculations == null) calculations = new Stack<Calculation>();
            var calculation = new Calculation(cell);
            calculations.Push(calculation);
            return calculation;
        }

        internal sealed class Calculation : IDisposable
        {
            internal Calculation(ExcelReference cell) { Cell = cell; }
            internal readonly ExcelReference Cell;
            internal readonly HashSet<Observation> Used = new HashSet<Observation>();

            public void Dispose()
            {
                calculations.Pop();
                var unused = new List<Observation>();
                lock (Observations)
                {
                    foreach (var o in Observations.Values.Where(o => !Used.Contains(o) && o.Callers.Remove(Cell) && o.Callers.Count == 0).ToList())
                    {
                        Observations.Remove(o.Key);
                        unused.Add(o);
                    }
                }
                foreach (var o in unused)
                {
                    try { o.Subscription?.Dispose(); }
                    catch (Exception e) { Console.Error.WriteLine("Observe: " + e); }
                }
            }
        }
    }
}

namespace ExcelDna.Integration.Extensibility
{
    public enum ext_ConnectMode { ext_cm_AfterStartup = 0, ext_cm_Startup = 1 }
    public enum ext_DisconnectMode { ext_dm_HostShutdown = 0, ext_dm_UserClosed = 1 }
}

namespace ExcelDna.Integration.CustomUI
{
    public class ExcelRibbon
    {
        public virtual string GetCustomUI(string RibbonID) { return null; }
    }

    public interface IRibbonControl
    {
        string Id { get; }
        string Tag { get; }
    }

    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    public delegate void CustomTaskPaneEventHandler(CustomTaskPane CustomTaskPaneInst);

    public interface CustomTaskPane
    {
        object ContentControl { get; }
        bool Visible { get; set; }
        int Width { get; set; }
        void Delete();
        event CustomTaskPaneEventHandler VisibleStateChange;
    }

    public static class CustomTaskPaneFactory
    {
        /// <summary>Creates the user control and hands the pane, not yet visible, to the host's pane area.</summary>
        public static CustomTaskPane CreateCustomTaskPane(Type userControlType, string title)
        {
            var pane = new TaskPane(Activator.CreateInstance(userControlType), title);
            ExcelDnaHost.Host?.TaskPaneChanged(pane);
            return pane;
        }
    }

    /// <summary>Not part of Excel-DNA: the pane CreateCustomTaskPane returns, as the host sees it.</summary>
    public sealed class TaskPane : CustomTaskPane
    {
        private bool visible;

        internal TaskPane(object control, string title) { ContentControl = control; Title = title; Width = 300; }

        public object ContentControl { get; }
        public string Title { get; }
        public bool Deleted { get; private set; }
        public int Width { get; set; }

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value || Deleted) return;
                visible = value;
                ExcelDnaHost.Host?.TaskPaneChanged(this);
                VisibleStateChange?.Invoke(this);
            }
        }

        public void Delete()
        {
            Visible = false;
            Deleted = true;
            ExcelDnaHost.Host?.TaskPaneChanged(this);
        }

        public event CustomTaskPaneEventHandler VisibleStateChange;
    }
}
