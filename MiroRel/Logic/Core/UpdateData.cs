using MiroRel.Polyworks;
using System.Collections.Generic;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// One project an update touches: where it lives, the pieces to update in it, the pieces
    /// updated so far, the instance serving it and the progress of its update.
    /// </summary>
    public class UpdateData
    {
        public string WorkspaceId { get; set; }

        public string WorkspaceName { get; set; }

        public string WorkspaceFullPath { get; set; }

        public string ProjectId { get; set; }

        public string ProjectName { get; set; }

        public List<UpdatePiece> PiecesToUpdate { get; set; }

        public List<UpdatePiece> PiecesUpdated { get; set; }

        /// <summary>
        /// The data source started for the project's instance.
        /// </summary>
        public DataSourceData Instance { get; set; }

        public ProgressUpdate Progress { get; set; }

        public UpdateData()
        {
            this.PiecesToUpdate = new List<UpdatePiece>();
            this.PiecesUpdated = new List<UpdatePiece>();
            this.Progress = new ProgressUpdate();
        }
    }
}
