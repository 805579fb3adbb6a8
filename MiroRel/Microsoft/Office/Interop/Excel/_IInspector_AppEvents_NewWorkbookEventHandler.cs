namespace Microsoft.Office.Interop.Excel {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Delegate AppEvents_NewWorkbookEventHandler
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_NewWorkbookEventHandler")]
    public delegate void AppEvents_NewWorkbookEventHandler([MarshalAs(UnmanagedType.Interface)] [In()] Workbook Wb);
}
