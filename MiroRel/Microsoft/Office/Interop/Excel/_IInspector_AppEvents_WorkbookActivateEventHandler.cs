namespace Microsoft.Office.Interop.Excel {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Delegate AppEvents_WorkbookActivateEventHandler
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookActivateEventHandler")]
    public delegate void AppEvents_WorkbookActivateEventHandler([MarshalAs(UnmanagedType.Interface)] [In()] Workbook Wb);
}
