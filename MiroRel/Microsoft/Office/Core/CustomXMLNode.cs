/*
 * Declares a COM view of an Office custom XML node, exposing its base name, child nodes, node
 * value, text and XML. The runtime supplies every accessor body through COM interop, and strings
 * cross as BSTRs. [TypeIdentifier] with the Guid lets the runtime treat this interface as
 * equivalent to other declarations carrying the same Guid.
 */
namespace Microsoft.Office.Core {
    using System.Runtime.InteropServices;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    
    
    /// <summary>
    /// Interface CustomXMLNode
    /// </summary>
    [TypeIdentifier()]
    [Guid("000CDB04-0000-0000-C000-000000000046")]
    [ComImport()]
    public interface CustomXMLNode : _IMsoDispObj {
        
        /// <summary>
        /// Property CustomXMLNode.BaseName
        /// </summary>
        [DispId(1610809346)]
        string BaseName {
            // Each accessor carries the same DispId as its property.
            [DispId(1610809346)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Property CustomXMLNode.ChildNodes
        /// </summary>
        [DispId(1610809347)]
        CustomXMLNodes ChildNodes {
            // ChildNodes comes back as a COM interface pointer typed as CustomXMLNodes, which can
            // be counted and enumerated.
            [DispId(1610809347)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>
        /// Property CustomXMLNode.NodeValue
        /// </summary>
        [DispId(1610809353)]
        string NodeValue {
            [DispId(1610809353)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // NodeValue and Text have setters; the string is marshaled in only, as a BSTR.
            [DispId(1610809353)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Property CustomXMLNode.Text
        /// </summary>
        [DispId(1610809359)]
        string Text {
            [DispId(1610809359)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1610809359)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [param: In()]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        /// <summary>
        /// Property CustomXMLNode.XML
        /// </summary>
        [DispId(1610809362)]
        string XML {
            // XML is read-only here, like BaseName and ChildNodes.
            [DispId(1610809362)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
