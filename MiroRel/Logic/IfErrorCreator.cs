/*
 * Wraps a cell formula in IFERROR with the pending formula's value as fallback. It leaves null
 * text, text not starting with "=" and text that already starts with IFERROR unchanged.
 */
using MiroRel.Logic.Core;

namespace MiroRel.Logic
{
    public class IfErrorCreator : IPendingFormulaCreator
    {
        public string CreateString(string currentCellText, PendingFormula udf)
        {
            string formula = currentCellText;

            if (formula != null)
                if (!IFErrorMacro.StartsWithIfError(formula))
                    if (formula.StartsWith("="))
                        formula = IFErrorMacro.AddIfErrorFormula(formula, udf.Value);

            return formula;
        }
    }
}
