/*
 * Runs actions, or functions returning results, through a filter.
 */
using System;

namespace PWInspectorCOM.Util
{
    public interface IComExecution
    {
        void ExecuteWithFilter(Action func);
        T ExecuteWithFilter<T>(Func<T> func);
    }
}
