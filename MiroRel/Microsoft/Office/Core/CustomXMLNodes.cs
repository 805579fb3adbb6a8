/*
 * Declares the COM collection of custom XML nodes, giving its Count and making it usable in
 * foreach.
 */
namespace Microsoft.Office.Core {
    using System.Runtime.InteropServices;
    using System;
    using System.Runtime.CompilerServices;
    using System.Reflection;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    /// <summary>
    /// Interface CustomXMLNodes
    /// </summary>
    [TypeIdentifier()]
    [Guid("000CDB03-0000-0000-C000-000000000046")]
    [ComImport()]
    [DefaultMember("Item")]
    public interface CustomXMLNodes : _IMsoDispObj, System.Collections.IEnumerable {
        
        /// <summary>
        /// Property CustomXMLNodes.Count
        /// </summary>
        [DispId(1610809345)]
        int Count {
            [DispId(1610809345)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// DispId -4 is the standard COM new-enumerator id; the custom marshaler wraps the returned
        /// COM enumerator as an IEnumerator, and new hides the IEnumerable method so this one is
        /// called.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new System.Collections.IEnumerator GetEnumerator();
    }
}
