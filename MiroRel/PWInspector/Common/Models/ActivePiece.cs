namespace PWInspector.Common.Models
{
    /// <summary>
    /// The piece open in the measurement application, with its workspace and project.
    /// </summary>
    public class ActivePiece
    {
        public ActivePiece(string workspaceId, string workspaceName, string projectId, string projectName, string pieceId, string pieceName)
        {
            Id = pieceId;
            Context = new Context
            {
                Workspace = workspaceId,
                WorkspaceName = workspaceName,
                Project = projectId,
                ProjectName = projectName,
                Piece = pieceId,
                PieceName = pieceName
            };
        }

        public string Id { get; }

        public Context Context { get; }
    }
}
