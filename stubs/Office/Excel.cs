// Stand-in for the Excel primary interop assembly (Microsoft.Office.Interop.Excel): it declares the
// interfaces, events and enums of Excel's object model that the add-in calls, nothing more. Excel
// itself is played by the Excel stand-in program (stubs/Excel), which implements these interfaces.
// The project's own embedded declarations (MiroRel/Microsoft)
// are compiled into this same assembly and are not repeated here.
using System.Collections;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Declares Excel's object-model interfaces, event delegates and enums for the add-in to
    /// compile against, but no behaviour of its own. Worksheet.Range and Range.Address,
    /// parameterised properties in Excel, are given here as accessor interfaces with indexers, so
    /// calls written as sheet.Range[a, b] keep their form. Several enums hold only some of Excel's
    /// members: XlMousePointer, for one, has only xlDefault and xlWait, while Excel also defines
    /// xlIBeam and xlNorthwestArrow.
    /// </summary>
    public delegate void WorkbookEvents_SheetActivateEventHandler(object Sh);
    public delegate void WorkbookEvents_NewSheetEventHandler(object Sh);
    public delegate void WorkbookEvents_SheetBeforeDeleteEventHandler(object Sh);
    public delegate void WorkbookEvents_AfterSaveEventHandler(bool Success);

    public interface Application
    {
        Workbook ActiveWorkbook { get; }
        Workbooks Workbooks { get; }
        Range ActiveCell { get; }
        dynamic ActiveSheet { get; }
        dynamic Selection { get; }
        XlCalculation Calculation { get; set; }
        bool ScreenUpdating { get; set; }
        bool Interactive { get; set; }
        bool DisplayAlerts { get; set; }
        XlMousePointer Cursor { get; set; }
        XlCutCopyMode CutCopyMode { get; set; }
        string DefaultFilePath { get; }

        event AppEvents_NewWorkbookEventHandler NewWorkbook;
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
        event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;
        event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;
    }

    public interface Workbooks : IEnumerable
    {
        int Count { get; }
        /// <summary>
        /// An omitted Template arrives as null in this stub, while the interop assembly passes an
        /// omitted optional COM argument as Type.Missing; the same holds for the other optional
        /// object parameters here.
        /// </summary>
        Workbook Add(object Template = null);
    }

    public interface Workbook : _Workbook
    {
        string Name { get; }
        string Path { get; }
        Sheets Sheets { get; }
        Sheets Worksheets { get; }
        dynamic ActiveSheet { get; }
        void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
        bool CheckCompatibility { get; set; }
        bool DoNotPromptForConvert { get; set; }
        XlFileFormat FileFormat { get; }
        Microsoft.Office.Core.CustomXMLParts CustomXMLParts { get; }

        event WorkbookEvents_BeforeCloseEventHandler BeforeClose;
        event WorkbookEvents_SheetActivateEventHandler SheetActivate;
        event WorkbookEvents_NewSheetEventHandler NewSheet;
        event WorkbookEvents_SheetBeforeDeleteEventHandler SheetBeforeDelete;
        event WorkbookEvents_AfterSaveEventHandler AfterSave;
    }

    public interface Sheets : IEnumerable
    {
        int Count { get; }
        dynamic this[object Index] { get; }
        dynamic Add(object Before = null, object After = null, object Count = null, object Type = null);
    }

    public interface _Worksheet
    {
        string Name { get; set; }
        dynamic Parent { get; }
        Range Cells { get; }
        RangeAccessor Range { get; }
        Range UsedRange { get; }
        dynamic Pictures(object Index = null);
        Shapes Shapes { get; }
        CustomProperties CustomProperties { get; }
        XlSheetVisibility Visible { get; set; }
        bool EnableCalculation { get; set; }
        void Delete();
        void Paste(object Destination = null, object Link = null);
        void Activate();
        void Copy(object Before = null, object After = null);
    }

    public interface Worksheet : _Worksheet
    {
        event DocEvents_ChangeEventHandler Change;
        event DocEvents_SelectionChangeEventHandler SelectionChange;
    }

    public interface Chart
    {
        string Name { get; set; }
        dynamic Parent { get; }
    }

    /// <summary>The parameterised property Worksheet.Range[Cell1, Cell2].</summary>
    public interface RangeAccessor
    {
        Range this[object Cell1, object Cell2 = null] { get; }
    }

    /// <summary>The parameterised property Range.Address[RowAbsolute, ColumnAbsolute, ReferenceStyle].</summary>
    public interface RangeAddressAccessor
    {
        string this[object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null] { get; }
    }

    public interface Range : IEnumerable
    {
        Range this[object RowIndex, object ColumnIndex = null] { get; }
        int Row { get; }
        int Column { get; }
        Range Rows { get; }
        Range Columns { get; }
        Range Cells { get; }
        int Count { get; }
        dynamic Value { get; set; }
        dynamic Formula { get; set; }
        dynamic HasFormula { get; }
        dynamic MergeCells { get; }
        dynamic RowHeight { get; set; }
        Range MergeArea { get; }
        Validation Validation { get; }
        RangeAddressAccessor Address { get; }
        string get_Address(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null);
        dynamic Left { get; }
        dynamic Top { get; }
        Worksheet Worksheet { get; }
        dynamic Select();
        dynamic Copy(object Destination = null);
    }

    public interface Validation
    {
        void Add(XlDVType Type, object AlertStyle = null, object Operator = null, object Formula1 = null, object Formula2 = null);
        void Delete();
        string InputTitle { get; set; }
        string InputMessage { get; set; }
        bool ShowInput { get; set; }
    }

    public interface Pictures : IEnumerable
    {
        int Count { get; }
        dynamic Item(object Index);
    }

    public interface Picture
    {
        string Name { get; set; }
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        dynamic Copy();
        dynamic Delete();
    }

    public interface Shapes : IEnumerable
    {
        int Count { get; }
        Shape Item(object Index);
        Shape AddPicture(string Filename, Microsoft.Office.Core.MsoTriState LinkToFile, Microsoft.Office.Core.MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1);
    }

    public interface Shape
    {
        string Name { get; set; }
        float Left { get; set; }
        float Top { get; set; }
        float Width { get; set; }
        float Height { get; set; }
    }

    public enum XlCalculation { xlCalculationAutomatic = -4105, xlCalculationManual = -4135, xlCalculationSemiautomatic = 2 }

    public enum XlFileFormat
    {
        xlSYLK = 2, xlCSV = 6, xlDIF = 9, xlTemplate = 17, xlAddIn = 18, xlTextMac = 19, xlTextMSDOS = 21,
        xlCSVMac = 22, xlCSVWindows = 23, xlCSVMSDOS = 24, xlTextPrinter = 36, xlExcel5 = 39, xlUnicodeText = 42,
        xlHtml = 44, xlWebArchive = 45, xlXMLSpreadsheet = 46, xlExcel12 = 50, xlOpenXMLWorkbook = 51,
        xlOpenXMLWorkbookMacroEnabled = 52, xlOpenXMLTemplateMacroEnabled = 53, xlOpenXMLTemplate = 54,
        xlOpenXMLAddIn = 55, xlExcel8 = 56, xlOpenDocumentSpreadsheet = 60, xlOpenXMLStrictWorkbook = 61, xlCSVUTF8 = 62,
        xlCurrentPlatformText = -4158
    }

    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }
    public enum XlMousePointer { xlDefault = -4143, xlWait = 2 }
    public enum XlCutCopyMode { xlCopy = 1, xlCut = 2 }
    public enum XlPasteType { xlPasteAll = -4104, xlPasteColumnWidths = 8 }
    public enum XlPasteSpecialOperation { xlPasteSpecialOperationNone = -4142 }
    public enum XlReferenceStyle { xlA1 = 1, xlR1C1 = -4150 }
    public enum XlSheetVisibility { xlSheetVisible = -1, xlSheetHidden = 0, xlSheetVeryHidden = 2 }
    public enum XlDVType { xlValidateInputOnly = 0 }
    public enum XlDVAlertStyle { xlValidAlertStop = 1 }
    public enum XlFormatConditionOperator { xlBetween = 1 }
}
