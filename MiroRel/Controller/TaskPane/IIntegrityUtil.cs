/*
 * Validates a worksheet function result against the cell that called it, returning an object, and
 * clears a validation message from an Interop Range.
 */
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;

namespace MiroRel.Controller.TaskPane
{
    public interface IIntegrityUtil
    {
        object CheckIntegrity(object udfResult, ExcelReference caller);
        void RemoveValidationMessage(Range range);
    }
}
