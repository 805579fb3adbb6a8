using System;
using System.Threading.Tasks;

namespace MiroRel.Logic.Util
{
    /// <summary>
    /// Asynchronously processes an excel task.
    /// The onus is on the caller to return the control to the thread waiting from within.
    /// </summary>
    public interface IExcelTask
    {
        /// <summary>
        /// The returned task finishes when the function's own task does.
        /// </summary>
        Task Run(Func<Task> function);

        Task Run(Action action);
    }
}
