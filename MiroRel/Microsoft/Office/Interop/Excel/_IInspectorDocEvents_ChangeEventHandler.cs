namespace Microsoft.Office.Interop.Excel {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Delegate DocEvents_ChangeEventHandler
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.DocEvents_ChangeEventHandler")]
    public delegate void DocEvents_ChangeEventHandler([MarshalAs(UnmanagedType.Interface)] [In()] Range Target);
}
