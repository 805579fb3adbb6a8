/*
 * Evaluates and registers the report's worksheet functions against a settable data source, with an
 * optional cached client and a value filter. Each function entry point takes Argument values plus
 * the calling cell's CallerData and returns an object for the cell. Registration and
 * unregistration events carry the IFormula. Pending formulas found on sheets are registered
 * asynchronously, and cached UDFData values are added in from outside.
 */
using ExcelDna.Integration;
using MiroRel.Polyworks;
using System;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{
    public interface IInspectorUDF
    {
        IPolyworksDataSource Api { get; set; }
        /// <summary>
        /// Settable flag read by the function entry points.
        /// </summary>
        bool Async { get; set; }
        CustomValueFilter FilterCacheValue { get; set; }
        IInspectorClient InspectorCached { get; set; }
        /// <summary>
        /// Read-only count; it has no setter, so it changes only through the implementation.
        /// </summary>
        int PendingCache { get; }
        IReportData ReportData { get; set; }

        event EventHandler<IFormula> OnRegistration;
        event EventHandler<IFormula> OnUnRegistration;

        /// <summary>
        /// Accepts the UDFData that ICacheUtil.CreateCacheData produces.
        /// </summary>
        void AddUDFCacheValue(UDFData data);
        void ClearDataSourceCache();
        System.Collections.Generic.List<IFormula> GetFormulas();
        /// <summary>
        /// The creator is optional and defaults to null, matching
        /// IPendingRegistration.ListenPendingRegistration.
        /// </summary>
        Task RegisterPendingUDF(System.Collections.Generic.List<PendingFormula> pendingFormulas, IPendingFormulaCreator creator = null);
        void NotifyRegistrationCellExecuted(string sheetName, int indexRow, int indexColumn);
        /// <summary>
        /// The function entry points differ in arity: this one takes seven Arguments, while
        /// ProjectProperty takes three; each ends with the CallerData.
        /// </summary>
        object UDF_PW_ControlPropertyFromControlView(Argument workspace, Argument project, Argument piece, Argument controlview, Argument object_, Argument control, Argument property, CallerData cell);
        object UDF_PW_ControlPropertyFromObject(Argument workspaceID, Argument projectID, Argument pieceID, Argument object_, Argument controlID, Argument property, CallerData cell);
        object UDF_PW_ObjectProperty(Argument workspaceID, Argument projectID, Argument pieceID, Argument object_, Argument propertyName, CallerData cell);
        object UDF_PW_PieceProperty(Argument workspaceID, Argument projectID, Argument pieceID, Argument propertyID, CallerData cell);
        object UDF_PW_ProjectProperty(Argument workspace, Argument project, Argument property, CallerData cell);
        object UDF_PW_ReportTableValue(Argument workspace, Argument project, Argument piece, Argument tableid, Argument colIndex, Argument rowIndex, CallerData cell);
    }
}
