/*
 * Evaluates a named property of a measurement object in a piece. GetValueFunc resolves workspace,
 * project, piece and object in that order from the stored id-or-name arguments, recording each Id
 * and Name in Context, then reads the property through UDFProperty. The name list, the id list and
 * GetParamsPreferringNames read those Context fields, so they hold resolved values only after an
 * evaluation. Arguments fill five positional slots: workspace, project, piece, object and
 * property.
 */
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Polyworks;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{
    public class PW_ObjectProperty : PWFormula
    {
        public string WorkspaceParam { get; set; }
        public string ProjectParam { get; set; }
        public string PieceParam { get; set; }
        public string ObjectParam { get; set; }
        public string PropertyParam { get; set; }
        public PW_ObjectProperty(IInspectorClient c, List<Argument> prms) : base(c, GetName(), prms)
        {
            Init();
        }

        private void Init()
        {
            ValidateParams(this.Arguments);

            WorkspaceParam = this.Arguments[0].Value.ToString();
            ProjectParam = this.Arguments[1].Value.ToString();
            PieceParam = this.Arguments[2].Value.ToString();
            ObjectParam = this.Arguments[3].Value.ToString();
            PropertyParam = this.Arguments[4].Value.ToString();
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
        /// Builds a new formula from the copied arguments with slot 2, the piece, replaced. The new
        /// instance starts with a fresh Context built by its own Init.
        /// </summary>
        public override IFormula ReplaceInput(string pieceParam, List<Argument> newParams = null)
        {
            List<Argument> args = this.CopyArguments(newParams);
            args[2].Value = pieceParam;
            return new PW_ObjectProperty(Client, args);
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
            // A Piece carries its name in PieceName and a PieceTemplate in Name. Any other subtype
            // leaves the name empty.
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

            // The object is looked up inside the resolved piece. After ReplaceInput, the same
            // ObjectParam is therefore looked up in the new piece.
            MeasurementObject mo = await client.GetMeasurementObjectAsync(ws, p, piece, ObjectParam);
            Context.Feature = mo.Id;
            Context.FeatureName = mo.Name;


            object result = null;

            // A property that UDFProperty can't read from the object raises NotFoundException
            // rather than returning null.
            if (UDFProperty.HasValue(PropertyParam, mo, out result) == false)
            {
                throw new NotFoundException();
            }

            return result;
        }

        public override List<string> GetParamsAsNames()
        {
            return new List<string>()
            {
                Context.WorkspaceName, Context.ProjectName, Context.PieceName, Context.FeatureName, PropertyParam
            };
        }

        public override List<string> GetParmsAsIDs()
        {
            return new List<string>()
            {
                Context.Workspace, Context.Project, Context.Piece, Context.Feature, PropertyParam
            };
        }

        /// <summary>
        /// Before any evaluation every Context name is null, so ?? returns the raw inputs. The
        /// property slot is always the raw input.
        /// </summary>
        public override List<Argument> GetParamsPreferringNames()
        {
            string newWorkspace = Context.WorkspaceName ?? WorkspaceParam;
            string newProject = Context.ProjectName ?? ProjectParam;
            string newPiece = Context.PieceName ?? PieceParam;
            string newObject = Context.FeatureName ?? ObjectParam;

            List<Argument> args = CopyArguments();
            args[0].Value = newWorkspace;
            args[1].Value = newProject;
            args[2].Value = newPiece;
            args[3].Value = newObject;
            args[4].Value = PropertyParam;
            return args;
        }

        public static new string GetName()
        {
            return "PW_ObjectProperty";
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
