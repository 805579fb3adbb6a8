/*
 * Produces an IInspectorCOM instance, and Create takes no arguments.
 */
using PWInspectorCOM;

namespace MiroRel.Polyworks
{
    public interface IInspectorComFactory
    {
        IInspectorCOM Create();
    }
}
