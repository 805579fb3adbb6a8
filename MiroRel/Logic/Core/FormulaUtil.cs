using System;
using System.Text.RegularExpressions;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// Reads formula text: the add-in's PW_ calls in it, and whether a parameter is an id.
    /// </summary>
    public class FormulaUtil
    {
        private static readonly Regex PWCall = new Regex(@"\bPW_\w+\s*\(", RegexOptions.IgnoreCase);

        /// <summary>
        /// Ids of the data source are GUIDs; any other text is a name.
        /// </summary>
        public bool ParamIsId(string param)
        {
            return Guid.TryParse(param, out _);
        }

        public bool ContainsPolyworksUDF(string formula)
        {
            return CountPWFormulas(formula) > 0;
        }

        /// <summary>
        /// Number of PW_ calls in the formula; =IFERROR(PW_A(...), PW_B(...)) holds two.
        /// </summary>
        public int CountPWFormulas(string formula)
        {
            return formula == null ? 0 : PWCall.Matches(formula).Count;
        }
    }
}
