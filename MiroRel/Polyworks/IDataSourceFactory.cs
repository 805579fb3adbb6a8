/*
 * Creates an IPolyworksDataSource from a workspace path, a version string and a URI.
 */
using System;

namespace MiroRel.Polyworks
{
    public interface IDataSourceFactory
    {
        IPolyworksDataSource Create(string workspacePath, string version, Uri uri);
    }
}
