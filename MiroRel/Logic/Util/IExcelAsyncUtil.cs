/*
 * Wraps the Excel-DNA calls that observe an async source from a worksheet function and queue an
 * action to run as a macro.
 */
using ExcelDna.Integration;

namespace MiroRel.Logic.Util
{
    public interface IExcelAsyncUtil
    {
        object Observe(string callerFunctionName, object callerParameters, ExcelObservableSource observableSource);

        void QueueAsMacro(ExcelAction action);
    }
}
