/*
 * Internal factory that returns a new InspectorCOM instance on every Create call.
 */
using PWInspectorCOM;
using PWInspector.Common;

namespace MiroRel.Polyworks
{
    internal class InspectorComFactory : IInspectorComFactory, IInspectorFactory
    {
        public IInspectorCOM Create()
        {
            return new InspectorCOM();
        }
    }
}
