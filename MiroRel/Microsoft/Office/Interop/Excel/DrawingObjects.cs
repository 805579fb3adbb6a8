/*
 * Declares a dispatch-only COM collection of drawing objects whose only members here are an
 * integer default property and a foreach enumerator.
 */
namespace Microsoft.Office.Interop.Excel {
    using System.Runtime.InteropServices;
    using System;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    /// <summary>
    /// Interface DrawingObjects
    /// </summary>
    [TypeIdentifier()]
    [Guid("0002086F-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    [DefaultMember("_Default")]
    public interface DrawingObjects : System.Collections.IEnumerable {
        
        /// <summary>
        /// DISPID: 0
        /// </summary>
        [DispId(0)]
        int _Default {
            // _Default sits at DispId 0, the standard COM default-value id, and can be both read
            // and written as an int.
            [DispId(0)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
            [DispId(0)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// The custom marshaler turns the COM enumerator returned at DispId -4 into an IEnumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
