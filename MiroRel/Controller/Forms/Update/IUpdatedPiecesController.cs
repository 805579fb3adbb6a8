/*
 * Declares a controller that shows the updated pieces of a given UpdatedProject.
 */
using MiroRel.Logic.Core;

namespace MiroRel.Controller.Forms.Update
{
    public interface IUpdatedPiecesController
    {
        void ShowUpdatedPieces(UpdatedProject updatedProject);
    }
}
