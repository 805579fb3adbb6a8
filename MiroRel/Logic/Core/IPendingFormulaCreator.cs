/*
 * Builds the text for a pending formula from a cell's current text and a PendingFormula.
 */
using MiroRel.Logic.Core;

namespace MiroRel.Logic.Core
{
    public interface IPendingFormulaCreator
    {
        string CreateString(string currentCellText, PendingFormula udf);
    }
}
