using PWInspector.Common.Models;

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

        /// <summary>
        /// The workspace and project served, as a context to match report objects against.
        /// </summary>
        public Context Context => new Context
        {
            Workspace = WorkspaceId,
            WorkspaceName = WorkspaceName,
            WorkspaceFullPath = WorkspaceFullPath,
            Project = ProjectId,
            ProjectName = ProjectName
        };
    }
}
