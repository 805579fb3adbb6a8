/*
 * Forwards piece operations on a workspace and project to the Api of the client it was built with:
 * saving the project, opening a piece and reading the active piece. Besides that client it holds
 * only a piece list that starts empty and is not filled here.
 */
using MiroRel.Logic.Core;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{

    [ExcludeFromCodeCoverage]
    class InspectorPieceController : IPieceController
    {
        public MiroRel.Polyworks.IInspectorClient InspectorClient { get; set; }

        public List<LanroVel.Inspector.PieceBase> AvailablePieces { get; set; }

        public InspectorPieceController(MiroRel.Polyworks.IInspectorClient inspector)
        {
            InspectorClient = inspector;
            this.AvailablePieces = new List<LanroVel.Inspector.PieceBase>();
        }

        public void SavePiece(string workspacePath, string project)
        {
            // Saves the whole project; no piece is named.
            this.InspectorClient.Api.SaveProject(workspacePath, project);

        }

        public void ChangePieceCOM(string workspace, string project, string piece, bool isPieceTemplate = false)
        {
            this.InspectorClient.Api.OpenPieceCOM(workspace, project, piece, isPieceTemplate);

        }

        public async Task<LanroVel.Inspector.PieceBase> GetActivePiece(string workspace, string project)
        {
            return await this.InspectorClient.Api.GetActivePiece(workspace, project, null);
        }


    }
}
