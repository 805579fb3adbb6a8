// Stand-in for the Excel-DNA library (ExcelDna.Integration): the members the add-in calls, nothing more.
// Excel-DNA hosts .NET add-ins inside Excel; here the Excel stand-in program (stubs/Excel) is the host
// and hands this library the application, window and calculation it runs.
using System;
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
        public static void LoadComAddIn(ExcelComAddIn addIn)
        {
            throw new NotImplementedException();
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

    public class ExcelReference
    {
        public int RowFirst { get; }
        public int RowLast { get; }
        public int ColumnFirst { get; }
        public int ColumnLast { get; }
        public IntPtr SheetId { get; }
        public object GetValue() { throw new NotImplementedException(); }
    }

    public static class XlCall
    {
        public const int xlfCaller = 89;
        public const int xlSheetNm = 0x4000 | 5;
        public static object Excel(int xlFunction, params object[] parameters) { throw new NotImplementedException(); }
    }

    /// <summary>An Excel error value; a class here, as the add-in also asks it IsExcelError.</summary>
    public sealed class ExcelError
    {
        public static readonly ExcelError ExcelErrorValue = new ExcelError("#VALUE!");
        public static readonly ExcelError ExcelErrorNA = new ExcelError("#N/A");
        private readonly string text;
        private ExcelError(string text) { this.text = text; }
        public static bool IsExcelError(object value) { return value is ExcelError; }
        public override string ToString() { return text; }
    }

    public sealed class ExcelEmpty
    {
        public static readonly ExcelEmpty Value = new ExcelEmpty();
        private ExcelEmpty() { }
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
        public static object Observe(string callerFunctionName, object callerParameters, ExcelObservableSource observableSource) { throw new NotImplementedException(); }
        public static void QueueAsMacro(ExcelAction action) { throw new NotImplementedException(); }
        public static void QueueAsMacro(SendOrPostCallback callback, object state) { throw new NotImplementedException(); }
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
        public static CustomTaskPane CreateCustomTaskPane(Type userControlType, string title) { throw new NotImplementedException(); }
    }
}
