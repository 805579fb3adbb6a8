/*
 * Puts Excel-DNA's async helpers behind the IExcelTask and IExcelAsyncUtil interfaces. Both Run
 * overloads start work on ExcelAsyncTaskScheduler.Instance, and Unwrap returns a task that
 * completes when the inner task finishes, not when the delegate hands it back.
 */
using ExcelDna.Integration;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace MiroRel.Logic.Util
{
    [ExcludeFromCodeCoverage]
    public class ExcelTask : IExcelTask
    {
        public Task Run(Func<Task> function)
        {
            return ExcelAsyncTask.Run(function);
        }

        public Task Run(Action action)
        {
            return ExcelAsyncTask.Run(action);
        }
    }

    [ExcludeFromCodeCoverage]
    public class ExcelAsyncUtilImp : IExcelAsyncUtil
    {
        public object Observe(string callerFunctionName, object callerParameters, ExcelObservableSource observableSource)
        {
            return ExcelAsyncUtil.Observe(callerFunctionName, callerParameters, observableSource);
        }

        public void QueueAsMacro(ExcelAction action)
        {
            ExcelAsyncUtil.QueueAsMacro(action);
        }
    }

    [ExcludeFromCodeCoverage]
    public static class ExcelAsyncTask
    {
        public static Task Run(Func<Task> function)
        {
            // DenyChildAttach stops tasks started inside the function from attaching to this one
            // as children.
            return Task.Factory.StartNew(function, 
                CancellationToken.None,
                TaskCreationOptions.DenyChildAttach,
                ExcelAsyncTaskScheduler.Instance).Unwrap();
        }

        public static Task Run(Action action)
        {
            // The action itself runs through Task.Run on the default thread pool; only the outer
            // wrapper starts on the Excel scheduler.
            return Run(() => Task.Run(action));
        }
    }
}
