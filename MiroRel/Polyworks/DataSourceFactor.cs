/*
 * Builds each requested data source as a DataSourceInspector for the given workspace path, version
 * and URI.
 */
using MiroRel.Util;
using System;

namespace MiroRel.Polyworks
{
    public class DataSourceFactor : IDataSourceFactory
    {
        public IPolyworksDataSource Create(string workspacePath, string version, Uri uri)
        {
            return new DataSourceInspector(workspacePath, version, uri);
        }
    }
}
