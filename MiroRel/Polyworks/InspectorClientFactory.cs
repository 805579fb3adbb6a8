/*
 * Builds a new InspectorClient over the given data source on every call.
 */
using MiroRel.Polyworks;

namespace MiroRel.Polyworks
{
    public class InspectorClientFactory : IInspectorClientFactory
    {
        public IInspectorClient Create(IPolyworksDataSource datasource)
        {
            return new InspectorClient(datasource);
        }
    }
}
