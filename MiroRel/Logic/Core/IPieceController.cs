/*
 * Keeps a settable list of available PieceBase entries. Given a workspace and a project, it can
 * fetch the active piece asynchronously, change the piece by id with an optional template flag,
 * and save the piece.
 */
using LanroVel.Inspector;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface IPieceController
    {
        List<PieceBase> AvailablePieces { get; set; }

        Task<PieceBase> GetActivePiece(string workspace, string project);

        /// <summary>
        /// isPieceTemplate defaults to false.
        /// </summary>
        void ChangePieceCOM(string workspace, string project, string pieceid, bool isPieceTemplate = false);
        void SavePiece(string workspacePath, string project);
    }
}
