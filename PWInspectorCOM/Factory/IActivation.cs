/*
 * Runs a supplied function within a context and returns its result.
 */
using System;

namespace PWInspectorCOM.Factory
{
    public interface IActivation
    {
        T WithContextDo<T>(Func<T> action_);
    }
}
