/*
 * Holds a workbook's active workspace, project and piece together with its piece list, and turns
 * the active three into a Context.
 */
using System.Collections.Generic;
using LanroVel.Inspector;
using PWInspector.Common.Models;

namespace MiroRel.Logic.Core
{
	public class WorkbookContext
	{
		public string SourceVersion { get; set; }
		public string WorkspacePath { get; set; }
		public Workspace ActiveWorkspace { get; set; }
		public Project ActiveProject { get; set; }
		public PieceBase ActivePiece { get; set; }
		public List<PieceBase> Pieces { get; set; }

		public WorkbookContext()
		{
			ActiveWorkspace = null;
			ActiveProject = null;
			ActivePiece = null;
		}

		/// <summary>
		/// A new Context is built on every read, so changes to the active items show up. Reading it
		/// while any of the three is still null, as after construction, throws
		/// NullReferenceException.
		/// </summary>
		public Context Ctx => CreateCtx();

		private Context CreateCtx()
		{
			return new Context()
			{
				Workspace = ActiveWorkspace.Id,
				WorkspaceName = ActiveWorkspace.Name,
				Project = ActiveProject.Id,
				ProjectName = ActiveProject.Name,
				Piece = ActivePiece.Id,
				PieceName = ActivePiece.BaseName,
				WorkspaceFullPath = ActiveWorkspace.FullPath
			};
		}
	}
}
