/*
 * Evaluates a property of a dimension reached through a control view. GetValueFunc resolves
 * workspace, project, piece and control view in that order from the stored id-or-name arguments,
 * then fetches the dimension for the object and control and reads the named property through
 * UDFProperty. Each step records the found Id and Name in Context, and the parameter-listing
 * methods read those fields afterwards, so they hold resolved names only after an evaluation.
 * Arguments fill seven positional slots: workspace, project, piece, control view, object, control
 * and property. ReplaceInput builds a new instance in which only the piece slot differs.
 */
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{
    public class PW_ControlPropertyFromControlView : PWFormula
    {
        public string WorkspaceParam { get; set; }
        public string ProjectParam { get; set; }
        public string PieceParam { get; set; }
        public string ControlViewParam { get; set; }
        public string ObjectParam { get; set; }
        public string ControlParam { get; set; }
        public string PropertyParam { get; set; }
        public PW_ControlPropertyFromControlView(IInspectorClient c, List<Argument> prms) : base(c, GetName(), prms)
        {
            Init(prms);
        }

        /// <summary>
        /// ValidateParams runs before any index is read. The seven arguments are then taken by
        /// position as strings, and Context starts with only the workspace, project and piece
        /// inputs.
        /// </summary>
        private void Init(List<Argument> prms)
        {
            ValidateParams(prms);

            WorkspaceParam = prms[0].Value.ToString();
            ProjectParam = prms[1].Value.ToString();
            PieceParam = prms[2].Value.ToString();
            ControlViewParam = prms[3].Value.ToString();
            ObjectParam = prms[4].Value.ToString();
            ControlParam = prms[5].Value.ToString();
            PropertyParam = prms[6].Value.ToString();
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
        /// Returns a new formula in which only slot 2, the piece, has changed. Its constructor
        /// builds a fresh Context, so it must be evaluated again before its name and id lists are
        /// filled.
        /// </summary>
        public override IFormula ReplaceInput(string pieceParam, List<Argument> newParams = null)
        {
            List<Argument> args = this.CopyArguments(newParams);
            args[2].Value = pieceParam;
            return new PW_ControlPropertyFromControlView(this.Client, args);
        }

        public override async Task<object> GetValueFunc(IInspectorClient client)
        {
            Workspace w = await client.GetWorkspaceAsync(WorkspaceParam);
            Context.Workspace = w.Id;
            Context.WorkspaceName = w.Name;
            Project p = await client.GetProjectAsync(w, ProjectParam);
            Context.Project = p.Id;
            Context.ProjectName = p.Name;
            // The piece name depends on the subtype: a Piece keeps it in PieceName and a
            // PieceTemplate in Name. Any other PieceBase leaves the name empty, and
            // GetParamsPreferringNames then writes that empty string instead of PieceParam,
            // because ?? replaces only null.
            PieceBase piece = await client.GetPieceBaseAsync(w, p, PieceParam);
            string pieceName = string.Empty;
            if (piece is LanroVel.Inspector.Piece)
            {
                pieceName = (piece as LanroVel.Inspector.Piece).PieceName;
            }
            else if (piece is LanroVel.Inspector.PieceTemplate)
            {
                pieceName = (piece as LanroVel.Inspector.PieceTemplate).Name;
            }
            Context.Piece = piece.Id;
            Context.PieceName = pieceName;
            ControlView controlView = await client.GetControlViewAsync(w, p, piece, ControlViewParam);
            Context.ControlView = controlView.Id;
            Context.ControlViewName = controlView.Name;
            Dimension dim = await client.GetControlViewDimensionAsync(w, p, piece, controlView, ObjectParam, ControlParam);
            if (dim is null)
            {
                throw new NotFoundException("Not found");
            }
            Context.Control = dim.Id;
            Context.ControlName = dim.Id;
            object result = null;
            // HasValue returns false when the property can't be read from the dimension. A missing
            // dimension and a missing property therefore surface as the same NotFoundException
            // type.
            if (UDFProperty.HasValue(PropertyParam, dim, out result) == false)
            {
                throw new NotFoundException();
            }

            return result;
        }

        public override List<string> GetParamsAsNames()
        {
            return new List<string>() { Context.WorkspaceName, Context.ProjectName, Context.PieceName, Context.ControlViewName, ObjectParam, ControlParam, PropertyParam };
        }

        public override List<string> GetParmsAsIDs()
        {
            return new List<string>() { Context.Workspace, Context.Project, Context.Piece, Context.ControlView, Context.FeatureName, Context.Control, PropertyParam };
        }

        /// <summary>
        /// Each ?? keeps a name set by an earlier evaluation and otherwise falls back to the raw
        /// input, so before GetValueFunc has run the arguments come back as given. For the control
        /// slot the order is reversed: ControlParam is kept, and Context.ControlName is only the
        /// fallback.
        /// </summary>
        public override List<Argument> GetParamsPreferringNames()
        {
            string newWorkspace = Context.WorkspaceName ?? WorkspaceParam;
            string newProject = Context.ProjectName ?? ProjectParam;
            string newPiece = Context.PieceName ?? PieceParam;
            string newControlView = Context.ControlViewName ?? ControlViewParam;
            string newObject = Context.FeatureName ?? ObjectParam;
            string newControl = ControlParam ?? Context.ControlName;
            string newProperty = PropertyParam;

            List<Argument> args = CopyArguments();
            args[0].Value = newWorkspace;
            args[1].Value = newProject;
            args[2].Value = newPiece;
            args[3].Value = newControlView;
            args[4].Value = newObject;
            args[5].Value = newControl;
            args[6].Value = newProperty;
            return args;
        }

        public static new string GetName()
        {
            return "PW_ControlPropertyFromControlView";
        }

        public override Argument GetPieceArgument()
        {
            return this.Arguments[2];
        }

        public override bool OnlyUpdatableInActivePiece()
        {
            return true;
        }
    }
}
