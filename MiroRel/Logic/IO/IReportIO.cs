/*
 * Reads and writes ReportXmlData, and defines the option and node-name enums used with it.
 */
using System;
using MiroRel.Logic.Core;
using MiroRel.Util;
using Excel = Microsoft.Office.Interop.Excel;
using System.Xml.Serialization;
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Polyworks;

namespace MiroRel.Logic.IO
{
    public enum UpdateOnConnectOption
    {
        False = 0,
        True = 1,
        Confirm = 2
    }

    /// <summary>
    /// No explicit values, so Version, Snapshot and ProjectData are 0, 1 and 2 in declaration
    /// order.
    /// </summary>
    public enum XMLDataNode
    {
        Version,
        Snapshot,
        ProjectData
    }

    public interface IReportIO
    {
        ReportXmlData Read();
        void Write(ReportXmlData report);
    }
}
