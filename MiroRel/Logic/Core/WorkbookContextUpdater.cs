/*
 * Builds a fresh WorkbookContext from a data source by querying, in order, the workspaces, active
 * projects, pieces and active piece. Each call needs the ids found by the call before it.
 */
using System.Linq;
using System.Threading.Tasks;
using MiroRel.Polyworks;

namespace MiroRel.Logic.Core
{
	public class WorkbookContextUpdater : IWorkbookContextUpdater
	{
		public async Task<WorkbookContext> Update(IPolyworksDataSource ds, LanroVel.Inspector.PieceBase previousActivePiece = null)
		{
			// A missing source yields null rather than an empty context.
			if (ds == null)
			{
				return null;
			}

			var ctx = new WorkbookContext();
			var workspaces = await ds.GetWorkspaces();
			// First() throws InvalidOperationException when the source returns no workspaces; the
			// same holds for projects below.
			ctx.ActiveWorkspace = workspaces.First();
			ctx.ActiveWorkspace.FullPath = ds.GetWorkspacePath();

			var activeProject = await ds.GetActiveProjects(ctx.ActiveWorkspace.Id);
			ctx.ActiveProject = activeProject.First();

			ctx.Pieces = await ds.GetPiecesBase(ctx.ActiveWorkspace.Id, ctx.ActiveProject.Id);
			ctx.ActivePiece = await ds.GetActivePiece(ctx.ActiveWorkspace.Id, ctx.ActiveProject.Id, previousActivePiece);
			return ctx;
		}
	}
}
