/*
 * Builds worksheet formula text for each formula kind: the string parameters become arguments, a
 * formula object is made with no client, and Convert renders it through FormulaString and adds the
 * error fallback.
 */
using System.Collections.Generic;
using System.Linq;

namespace MiroRel.Logic.Core.UDF
{
    public class UDFBuilder : IUDFBuilder
    {

        private FormulaString FormulaString { get; set; }
        public UDFBuilder()
        {
            this.FormulaString = new FormulaString();
        }

       

        /// <summary>
        /// parameters are positional and passed to the formula in list order.
        /// </summary>
        public string ProjectProperty(List<string> parameters, object onErrorValue = null)
        {
            var paramsFormated = Argument.ToArray(parameters);
            var formula = new PW_ProjectProperty(null, paramsFormated);
            return Convert(formula,onErrorValue );

        }

      

        public string PieceProperty(List<string> parameters, object onErrorValue = null)
        {
            var paramsFormated = Argument.ToArray(parameters);
            var formula = new PW_PieceProperty(null, paramsFormated);
            return Convert(formula, onErrorValue);
        }

     

        /// <summary>
        /// Despite its name, this builds the control-view formula,
        /// PW_ControlPropertyFromControlView.
        /// </summary>
        public string MeasurementCVProperty(List<string> parameters, object onErrorValue = null)
        {
            var paramsFormated = Argument.ToArray(parameters);
            var formula = new PW_ControlPropertyFromControlView(null, paramsFormated);
            return Convert(formula, onErrorValue);
        }

        public string ObjectProperty(List<string> parameters, object onErrorValue = null)
        {
            var paramsFormated = Argument.ToArray(parameters);
            var formula = new PW_ObjectProperty(null, paramsFormated);
            return Convert(formula, onErrorValue);
        }

        /// <summary>
        /// Unlike the other builders, takes six named strings and packs them in the order
        /// workspace, project, piece, object, control, property.
        /// </summary>
        public string ControlProperty(string workspace, string project, string piece, string object_, string control, string property, object onErrorValue = null)
        {
            var paramsFormated = Argument.ToArray(new List<string>() { workspace, project, piece, object_, control, property });
            var formula = new PW_ControlPropertyFromObject(null, paramsFormated);
            return Convert(formula, onErrorValue);
        }

        public string ReportItemElement(List<string> parameters, object onErrorValue = null)
        {
            var paramsFormated = Argument.ToArray(parameters);
            var formula = new PW_ReportTableValue(null, paramsFormated);
            return Convert(formula, onErrorValue);
        }

        /// <summary>
        /// Renders the formula to text first, then passes that text and onerrorvalue to
        /// AppendIfError with a null third argument; onerrorvalue defaults to null in every public
        /// builder.
        /// </summary>
        private string Convert(IFormula formula, object onerrorvalue)
        {
            var str = this.FormulaString.ToString(formula);
            str = this.FormulaString.AppendIfError(str, onerrorvalue, null);
            return str;
        }
    }
}
