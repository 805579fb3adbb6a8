/*
 * Local copies of a few Excel COM types: a delegate for the before-close handler, the fixed-format
 * export enum and part of the _Workbook interface. The TypeIdentifier attributes make them
 * embedded interop types, which the runtime treats as the same as the Excel types of matching
 * identity. Warning 0108, about a member hiding an inherited one, is turned off here.
 */
using System.Runtime.CompilerServices;
using Microsoft.Office.Interop.Excel;
using XL = global::Microsoft.Office.Interop.Excel;

#pragma warning disable 0108

namespace Microsoft.Office.Interop.Excel
{
  using Microsoft.Office.Interop.Excel;
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.InteropServices.ComTypes;
  using System.Security.Permissions;




  /// <summary>
  /// Excel passes Cancel by reference in both directions, so a handler that sets it to true stops
  /// the workbook from closing.
  /// </summary>
  [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.WorkbookEvents_BeforeCloseEventHandler")]
  public delegate void WorkbookEvents_BeforeCloseEventHandler([In, Out] ref bool Cancel);

  /// <summary>
  /// These values must equal Excel's own numbers for the two formats, because they are passed to
  /// Excel unchanged.
  /// </summary>
  [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlFixedFormatType")]
  public enum XlFixedFormatType
  {
    xlTypePDF = 0,
    xlTypeXPS = 1
  }

  /// <summary>
  /// ComImport with this Guid binds the interface to Excel's workbook COM interface. Each DispId is
  /// the dispatch identifier Excel gives that member and must stay as declared.
  /// </summary>
  [ComImport]
  [Guid("000208DA-0000-0000-C000-000000000046")]
  [TypeIdentifier]
  public interface _Workbook
  {

    [DispId(289)]
    string FullName { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(289)] [LCIDConversion(0)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    [DispId(1169)]
    bool MultiUserEditing { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(1169)] [LCIDConversion(0)] get; }
    /// <summary>
    /// InternalCall with Runtime code type means there is no managed body: COM interop in the
    /// runtime makes the call. LCIDConversion(0) passes the locale ID as the first unmanaged
    /// argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(283)]
    [LCIDConversion(0)]
    void Save();
    [DispId(298)]
    bool Saved { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(298)] [LCIDConversion(0)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(298)] [LCIDConversion(0)] [param: In] set; }
    /// <summary>
    /// Every argument is optional: the objects travel as VARIANTs, and AccessMode defaults to
    /// xlNoChange. LCIDConversion(12) places the locale ID after the twelve declared parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(1925)]
    [LCIDConversion(12)]
    void SaveAs([In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FileFormat, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CreateBackup, [In, Optional, DefaultParameterValue(XlSaveAsAccessMode.xlNoChange)] XlSaveAsAccessMode AccessMode, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ConflictResolution, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextCodepage, [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextVisualLayout, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local);
    [DispId(2529)]
    bool HasVBProject { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [DispId(2529)] get; }
    /// <summary>
    /// Type is the only required argument; all the others are optional VARIANTs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    [DispId(2493)]
    void ExportAsFixedFormat([In] XlFixedFormatType Type, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Quality, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IncludeDocProperties, [In, Optional, MarshalAs(UnmanagedType.Struct)] object IgnorePrintAreas, [In, Optional, MarshalAs(UnmanagedType.Struct)] object From, [In, Optional, MarshalAs(UnmanagedType.Struct)] object To, [In, Optional, MarshalAs(UnmanagedType.Struct)] object OpenAfterPublish, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FixedFormatExtClassPtr);
  }
}
