/*
 * Renders an IFormula as formula text, either in its default form or in a name-based form, using
 * an IConvertRangeToString for range arguments. AppendIfError builds text from function text, a
 * value and the last error.
 */
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.TaskPane;
using MiroRel.Logic.Core.UDF;
using MiroRel.Logic.Undo;
using MiroRel.Polyworks;
using MiroRel.Util;
using System;

namespace MiroRel.Logic.Core
{
    public interface IFormulaString
    {
        string AppendIfError(string udf, object value, Exception lastError);
        string ToString(IFormula formula, IConvertRangeToString convert);
        string ToStringUsingNames(IFormula formula, IConvertRangeToString convert);
    }
}
