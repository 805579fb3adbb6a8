/*
 * Builds worksheet function text for each kind of property. Every method takes an optional
 * on-error value that defaults to null.
 */
using MiroRel.Logic.Core.UDF;
using System.Collections.Generic;

namespace MiroRel.Logic.Core.UDF
{
    public interface IUDFBuilder
    {
        /// <summary>
        /// The only builder with named string parameters; the others take a list of parameter
        /// strings.
        /// </summary>
        string ControlProperty(string workspace, string project, string piece, string object_, string control, string property, object onerrorvalue = null);

        string MeasurementCVProperty(List<string> parameters, object onerrorvalue = null);

        string ObjectProperty(List<string> parameters, object onerrorvalue = null);

        string PieceProperty(List<string> parameters, object onerrorvalue = null);

        string ProjectProperty(List<string> parameters, object onerrorValue = null);

        string ReportItemElement(List<string> parameters, object onerrorValue = null);
    }
}
