/*
 * Declares the Excel custom-property collection as a dispatch-only COM interface, so every call
 * goes through IDispatch by DispId. Add takes a name as a BSTR and any value as a VARIANT and
 * returns the new CustomProperty.
 */
namespace Microsoft.Office.Interop.Excel {
    using System.Runtime.InteropServices;
    using System;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    /// <summary>
    /// Interface CustomProperties
    /// </summary>
    [TypeIdentifier()]
    [Guid("00024452-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    [DefaultMember("_Default")]
    public interface CustomProperties : System.Collections.IEnumerable {
        
        /// <summary>
        /// DISPID: 181
        /// </summary>
        [DispId(181)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        CustomProperty Add([MarshalAs(UnmanagedType.BStr)] [In()] string Name, [MarshalAs(UnmanagedType.Struct)] [In()] object Value);

        /// <summary>
        /// The COM enumerator behind foreach is wrapped as an IEnumerator by the custom marshaler;
        /// DispId -4 is the standard new-enum id.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
