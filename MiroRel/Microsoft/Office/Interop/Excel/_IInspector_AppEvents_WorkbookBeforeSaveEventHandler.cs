namespace Microsoft.Office.Interop.Excel {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Delegate AppEvents_WorkbookBeforeSaveEventHandler
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookBeforeSaveEventHandler")]
    public delegate void AppEvents_WorkbookBeforeSaveEventHandler([MarshalAs(UnmanagedType.Interface)] [In()] Workbook Wb, [In()] bool SaveAsUI, [In()] [Out()] ref bool Cancel);
}
