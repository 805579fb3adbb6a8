/*
 * Declares one Excel custom property as a dispatch-only COM interface: a Name string, a Value of
 * any type and a default member. Each call is made through IDispatch using the member's DispId.
 */
namespace Microsoft.Office.Interop.Excel {
    using System.Runtime.InteropServices;
    using System;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    
    
    /// <summary>
    /// Interface CustomProperty
    /// </summary>
    [TypeIdentifier()]
    [Guid("00024453-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport()]
    [DefaultMember("_Default")]
    public interface CustomProperty {
        
        /// <summary>
        /// DISPID: 110
        /// </summary>
        [DispId(110)]
        string Name {
            // Name is read and written as a BSTR.
            [DispId(110)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(110)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// DISPID: 6
        /// </summary>
        [DispId(6)]
        dynamic Value {
            // Value is typed dynamic, so members used on it bind at run time; it crosses as a
            // VARIANT both ways.
            [DispId(6)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(6)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
        
        /// <summary>
        /// DISPID: 0
        /// </summary>
        [DispId(0)]
        object _Default {
            // DispId 0 is the standard COM default-value id, so _Default is what a bare reference
            // to the property yields in late-bound use; it is read-only here.
            [DispId(0)]
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }
    }
}
