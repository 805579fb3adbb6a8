using System.Reflection;

namespace PWInspector.Common.Models
{
    /// <summary>
    /// Ids and names of the objects a report item points at: workspace, project, piece and the
    /// object, control view, report or report item within the piece.
    /// </summary>
    public class Context
    {
        private string workspaceIdOrName;
        private string projectIdOrName;
        private string pieceIdOrName;

        public string Workspace { get; set; }
        public string WorkspaceName { get; set; }
        public string WorkspaceFullPath { get; set; }
        public string Project { get; set; }
        public string ProjectName { get; set; }
        public string Piece { get; set; }
        public string PieceName { get; set; }
        public string Feature { get; set; }
        public string FeatureName { get; set; }
        public string Control { get; set; }
        public string ControlName { get; set; }
        public string ControlView { get; set; }
        public string ControlViewName { get; set; }
        public string ControlViewSnapshot { get; set; }
        public string Report { get; set; }
        public string ReportName { get; set; }
        public string ReportItems { get; set; }
        public string ReportItemSnapshot { get; set; }
        public string ReportItemSnapshotName { get; set; }
        public string ReportItemTable { get; set; }
        public string ReportItemTableName { get; set; }

        /// <summary>
        /// The workspace as a formula names it, id or name; without one, the id, else the name.
        /// </summary>
        public string WorkspaceIdOrName
        {
            get { return workspaceIdOrName ?? Workspace ?? WorkspaceName; }
            set { workspaceIdOrName = value; }
        }

        public string ProjectIdOrName
        {
            get { return projectIdOrName ?? Project ?? ProjectName; }
            set { projectIdOrName = value; }
        }

        public string PieceIdOrName
        {
            get { return pieceIdOrName ?? Piece ?? PieceName; }
            set { pieceIdOrName = value; }
        }

        /// <summary>
        /// True when the workspace and project given, each an id or a name, are this context's.
        /// </summary>
        public bool IsProjectContext(string workspaceIdOrName, string projectIdOrName)
        {
            return Matches(workspaceIdOrName, Workspace, WorkspaceName)
                && Matches(projectIdOrName, Project, ProjectName);
        }

        /// <summary>
        /// True when the workspace, project and piece given, each an id or a name, are this context's.
        /// </summary>
        public bool IsPieceContext(string workspaceIdOrName, string projectIdOrName, string pieceIdOrName)
        {
            return IsProjectContext(workspaceIdOrName, projectIdOrName)
                && Matches(pieceIdOrName, Piece, PieceName);
        }

        public Context CreateCopy()
        {
            return (Context)MemberwiseClone();
        }

        /// <summary>
        /// Takes every value of the source context.
        /// </summary>
        public void Copy(Context source)
        {
            foreach (var field in typeof(Context).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(this, field.GetValue(source));
            }
        }

        private static bool Matches(string idOrName, string id, string name)
        {
            return idOrName != null && (idOrName == id || idOrName == name);
        }
    }
}
