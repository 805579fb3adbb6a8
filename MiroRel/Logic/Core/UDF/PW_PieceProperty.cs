/*
 * Evaluates a named property of a piece or piece template. GetValueFunc resolves workspace,
 * project and piece from the stored id-or-name arguments, records each Id and Name in Context, and
 * passes the resolved PieceBase itself to UDFProperty.HasValue; a missing value raises
 * NotFoundException. Arguments fill four positional slots: workspace, project, piece and property.
 * The piece is slot 2 for both ReplaceInput and GetPieceArgument. OnlyUpdatableInActivePiece
 * returns false, so this formula is not tied to the active piece.
 */
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{
    public class PW_PieceProperty : PWFormula
    {
        public string WorkspaceParam { get; set; }
        public string ProjectParam { get; set; }
        public string PieceParam { get; set; }
        public string PropertyParam { get; set; }
        public PW_PieceProperty(IInspectorClient c, List<Argument> prms) : base(c, GetName(), prms)
        {
            Init();
        }

        private void Init()
        {
            ValidateParams(this.Arguments);

            WorkspaceParam = this.Arguments[0].Value.ToString();
            ProjectParam = this.Arguments[1].Value.ToString();
            PieceParam = this.Arguments[2].Value.ToString();
            PropertyParam = this.Arguments[3].Value.ToString();
            Context = new Context() { WorkspaceIdOrName = WorkspaceParam, ProjectIdOrName = ProjectParam, PieceIdOrName = PieceParam };
        }

        public override async Task<object> GetValueFunc()
        {
            return await GetValueFunc(Client);
        }

        public override IFormula ReplaceInput(PieceBase changePiece, List<Argument> newParams = null)
        {
            return ReplaceInput(changePiece.Id, newParams);
        }

        /// <summary>
        /// The new formula differs only in the piece slot. ReplaceInput(PieceBase) fills that slot
        /// with the piece's Id, so the replacement refers to the piece by id.
        /// </summary>
        public override IFormula ReplaceInput(string pieceParam, List<Argument> newParams = null)
        {
            List<Argument> args = this.CopyArguments(newParams);
            args[2].Value = pieceParam;
            return new PW_PieceProperty(Client, args);
        }

        public override async Task<object> GetValueFunc(IInspectorClient client)
        {
            Workspace ws = await client.GetWorkspaceAsync(WorkspaceParam);
            Context.Workspace = ws.Id;
            Context.WorkspaceName = ws.Name;

            Project p = await client.GetProjectAsync(ws, ProjectParam);
            Context.Project = p.Id;
            Context.ProjectName = p.Name;

            PieceBase piece = await client.GetPieceBaseAsync(ws, p, PieceParam);
            string pieceName = string.Empty;
            // Templates carry their name in Name, pieces in PieceName; an unknown subtype keeps
            // the empty name, and GetParamsPreferringNames then writes that empty name rather than
            // the raw input.
            if (piece is Piece)
            {
                pieceName = (piece as Piece).PieceName;
            }
            else if (piece is PieceTemplate)
            {
                pieceName = (piece as PieceTemplate).Name;
            }
            Context.Piece = piece.Id;
            Context.PieceName = pieceName;


            object result = null;

            // The property is read from the resolved PieceBase, whichever subtype it is.
            if (UDFProperty.HasValue(PropertyParam, piece, out result) == false)
            {
                throw new NotFoundException();
            }

            return result;
        }

        public override List<string> GetParamsAsNames()
        {
            return new List<string>()
            {
                Context.WorkspaceName, Context.ProjectName, Context.PieceName, PropertyParam
            };
        }

        /// <summary>
        /// These ids come from Context and stay null until GetValueFunc has run on this instance.
        /// </summary>
        public override List<string> GetParmsAsIDs()
        {
            return new List<string>()
            {
                Context.Workspace, Context.Project, Context.Piece, PropertyParam
            };
        }

        /// <summary>
        /// Resolved names replace the inputs only when an evaluation has set them; otherwise the
        /// workspace, project and piece inputs return as given. The property slot is always the raw
        /// input.
        /// </summary>
        public override List<Argument> GetParamsPreferringNames()
        {
            string newWorkspace = Context.WorkspaceName ?? WorkspaceParam;
            string newProject = Context.ProjectName ?? ProjectParam;
            string newPiece = Context.PieceName ?? PieceParam;

            List<Argument> args = CopyArguments();
            args[0].Value = newWorkspace;
            args[1].Value = newProject;
            args[2].Value = newPiece;
            args[3].Value = PropertyParam;
            return args;
        }

        public static new string GetName()
        {
            return "PW_PieceProperty";
        }

        public override Argument GetPieceArgument()
        {
            return this.Arguments[2];
        }

        public override bool OnlyUpdatableInActivePiece()
        {
            return false;
        }
    }
}
