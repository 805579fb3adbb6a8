using System;

namespace PWInspectorCOM.Factory
{
    /// <summary>
    /// Runs the action directly, with no activation context around it.
    /// </summary>
    public class DummyActivation : IActivation
    {
        public T WithContextDo<T>(Func<T> action_)
        {
            return action_();
        }
    }
}
