/*
 * Builds a WorkbookContext asynchronously from a data source, optionally given the previously
 * active PieceBase, which defaults to null.
 */
using LanroVel.Inspector;
using MiroRel.Polyworks;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core
{
    public interface IWorkbookContextUpdater
    {
        Task<WorkbookContext> Update(IPolyworksDataSource ds, PieceBase previousActivePiece = null);
    }
}
