/*
 * Turns an IFormula back into formula text of the form =Name(arg1,arg2), taking parameters either
 * as stored arguments or in their name-preferring form. When a range converter is given, reference
 * parameters are written through it. Strings are quoted with any embedded double quotes doubled,
 * and other values use ToString. AppendIfError hands the text, value and last error to
 * IFErrorMacro.
 */
namespace MiroRel.Logic.Core
{
    using MiroRel.Util;
    using System;
    using System.Text;

    public class FormulaString : IFormulaString
    {
        #region IFormulaString Implementation

        public string ToStringUsingNames(IFormula formula, IConvertRangeToString convert)
        {
            return ToString(formula, true, convert);
        }

        public string ToString(IFormula formula, IConvertRangeToString convert)
        {
            return ToString(formula, false, convert);
        }

        public string ToString(IFormula formula)
        {
            return ToString(formula, false);
        }

        private string ToString(IFormula formula, bool preferNames, IConvertRangeToString convert = null)
        {
            var funcName = formula.FuncName;
            var parameters = preferNames ? formula.GetParamsPreferringNames() : formula.Arguments;
            var args = "";
            for (var i = 0; i < parameters.Count; ++i)
            {
                var param = parameters[i];
                var value = param.Value;
                if ((convert != null) && param.IsReference())
                {
                    args += convert.Convert(param.Reference) + ",";
                }
                else if (value is string)
                {
                    // Example: the string He said "hi" is written as "He said ""hi""".
                    args += "\"" + EscapeDoubleQuotes(value.ToString()) + "\",";
                }
                else
                {
                    // Non-string values use ToString, and so do references when no converter is
                    // supplied.
                    args += value.ToString() + ",";
                }
            }

            // The trailing comma is only trimmed when there is at least one parameter.
            if (parameters.Count > 0)
            {
                args = args.TrimEnd(new char[] { ',' });
            }
            return "=" + funcName + "(" + args + ")";
        }

        public string AppendIfError(string udf, object value, Exception lastError)
        {
            return IFErrorMacro.AddIfErrorFormula(udf, value, lastError);
        }

        #endregion

        #region helpers

        private static string EscapeDoubleQuotes(string param)
        {
            return param.Replace("\"", "\"\"");
        }

        #endregion
    }
}
