/*
 * Builds an IInspectorClient around a given IPolyworksDataSource.
 */
namespace MiroRel.Polyworks
{
    public interface IInspectorClientFactory
    {
        IInspectorClient Create(IPolyworksDataSource datasource);
    }
}
