namespace MiroRel.Polyworks
{
    /// <summary>
    /// A data source started for an instance, with the workspace and project it serves.
    /// </summary>
    public class DataSourceData
    {
        public IPolyworksDataSource DataSource { get; set; }
        public string WorkspaceId { get; set; }
        public string WorkspaceName { get; set; }
        public string WorkspaceFullPath { get; set; }
        public string ProjectId { get; set; }
        public string ProjectName { get; set; }
    }
}
