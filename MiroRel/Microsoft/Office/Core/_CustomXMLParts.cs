/*
 * Declares the COM collection of custom XML parts, with Add to create a part and an enumerator for
 * foreach.
 */
namespace Microsoft.Office.Core {
    using System.Runtime.InteropServices;
    using System;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    /// <summary>
    /// Interface _CustomXMLParts
    /// </summary>
    [TypeIdentifier()]
    [Guid("000CDB09-0000-0000-C000-000000000046")]
    [ComImport()]
    [DefaultMember("Item")]
    public interface _CustomXMLParts : _IMsoDispObj, System.Collections.IEnumerable {
        
        /// <summary>
        /// Both Add arguments are optional: XML defaults to an empty string and crosses as a BSTR,
        /// SchemaCollection crosses as a VARIANT, and the new part comes back as an interface.
        /// </summary>
        [DispId(1610809347)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        CustomXMLPart Add([Optional()] [DefaultParameterValue("")] [MarshalAs(UnmanagedType.BStr)] [In()] string XML, [Optional()] [MarshalAs(UnmanagedType.Struct)] [In()] object SchemaCollection);

        /// <summary>
        /// DispId -4 marks the COM new-enumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
