/*
 * Wraps an asynchronous value function for a calling cell and sheet id, and returns a function of
 * the same shape to call in its place.
 */
using ExcelDna.Integration;
using System;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{
    public interface IFormulaExecutionFilter
    {
        Func<Task<object>> Filter(Func<Task<object>> func, ExcelReference caller, string reportSheetId);
    }
}
