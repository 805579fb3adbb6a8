/*
 * Reads and writes RLPreferences, and defines ConfirmType for three-way settings.
 */
using MiroRel.Logic.Core;
using MiroRel.Util;
using Excel = Microsoft.Office.Interop.Excel;
using System.Xml.Serialization;
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Polyworks;

namespace MiroRel.Logic.IO
{
    /// <summary>
    /// Explicit values 0, 1 and 2; UpdateOnConnectOption in IReportIO repeats the same names and
    /// values.
    /// </summary>
    public enum ConfirmType
    {
        False = 0,
        True = 1,
        Confirm = 2
    }

    public interface IRLPreferencesWrapper
    {
        RLPreferences Read();
        void Write(RLPreferences preferences);
    }
}
