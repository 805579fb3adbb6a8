/*
 * Evaluates a property of a control that belongs to a measurement object, choosing between two
 * lookup paths. GetValue resolves workspace, project and piece, stores their ids and names in
 * Context and stores the piece's template flag in IsPieceTemplate. It then asks
 * SupportsSummaryPieces whether the API version and the arguments allow the SPC-control path;
 * otherwise it fetches the measurement object and its dimension. The same check drives
 * OnlyUpdatableInActivePiece, so that answer depends on IsPieceTemplate having been set first,
 * either by an evaluation or by SetAsPieceTemplate. Arguments fill six positional slots:
 * workspace, project, piece, object, control and property.
 */
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{

    public class PW_ControlPropertyFromObject : PWFormula
    {
        public string WorkspaceParam { get; set; }
        public string ProjectParam { get; set; }
        public string PieceParam { get; set; }
        public string ObjectParam { get; set; }
        public string ControlParam { get; set; }
        public string PropertyParam { get; set; }
        private bool SummaryPiecesAvailable { get; set; }
        /// <summary>
        /// Null until GetValue or SetAsPieceTemplate sets it. While it is null,
        /// SupportsSummaryPieces returns false, so the normal algorithm is used and
        /// OnlyUpdatableInActivePiece returns true.
        /// </summary>
        private bool? IsPieceTemplate { get; set; }
        private FormulaUtil Util { get; set; }
        public PW_ControlPropertyFromObject(IInspectorClient c, List<Argument> prms) : base(c, GetName(), prms)
        {
            this.Util = new FormulaUtil();
            this.IsPieceTemplate = null;
            this.SummaryPiecesAvailable = true;
            Init();
        }

        private void Init()
        {
            ValidateParams(this.Arguments);

            WorkspaceParam = this.Arguments[0].Value.ToString();
            ProjectParam = this.Arguments[1].Value.ToString();
            PieceParam = this.Arguments[2].Value.ToString();
            ObjectParam = this.Arguments[3].Value.ToString();
            ControlParam = this.Arguments[4].Value.ToString();
            PropertyParam = this.Arguments[5].Value.ToString();
            Context = new Context() { WorkspaceIdOrName = WorkspaceParam, ProjectIdOrName = ProjectParam, PieceIdOrName = PieceParam };
        }

        public static new string GetName()
        {
            return "PW_ControlPropertyFromObject";
        }

        public override async Task<object> GetValueFunc()
        {
            return await GetValueFunc(Client);
        }
        public override IFormula ReplaceInput(PieceBase changePiece, List<Argument> newParams = null)
        {
            return ReplaceInput(changePiece.Id, newParams);
        }
        public override IFormula ReplaceInput(string pieceParam, List<Argument> newParams = null)
        {
            List<Argument> args = this.CopyArguments(newParams);
            args[2].Value = pieceParam;
            return new PW_ControlPropertyFromObject(Client, args);
        }

        /// <summary>
        /// Returns only the argument list with the control slot (index 4) replaced. Unlike
        /// ReplaceControlInput, it builds no formula.
        /// </summary>
        public List<Argument> ReplaceControlParam(string control)
        {
            List<Argument> args = this.CopyArguments();
            args[4].Value = control;
            return args;
        }

        /// <summary>
        /// newParams is used only when it has exactly as many entries as Params; otherwise the
        /// current Params are copied and an array of the wrong length is ignored. Either way, slot
        /// 4 is then overwritten with the control before the new formula is built.
        /// </summary>
        public IFormula ReplaceControlInput(string control, object[] newParams = null)
        {
            object[] pArgs = new object[this.Params.Count()];
            if (newParams != null && newParams.Count() == Params.Count())
            {
                newParams.CopyTo(pArgs, 0);
            }
            else
            {
                Params.CopyTo(pArgs, 0);
            }
            pArgs[4] = control;
            List<Argument> args = CopyArguments(pArgs);
            return new PW_ControlPropertyFromObject(Client, args);
        }

        public override async Task<object> GetValueFunc(IInspectorClient client)
        {
            return await GetValue(client);
        }

        public override List<string> GetParamsAsNames()
        {
            return new List<string>() { Context.WorkspaceName, Context.ProjectName, Context.PieceName, Context.FeatureName, Context.ControlName, PropertyParam };
        }

        public override List<string> GetParmsAsIDs()
        {
            return new List<string>() { Context.Workspace, Context.Project, Context.Piece, Context.Feature, Context.Control, PropertyParam };
        }

        /// <summary>
        /// Context values set by an evaluation win over the raw inputs. When none have been set,
        /// the inputs come back unchanged, and the property slot is always the raw input.
        /// </summary>
        public override List<Argument> GetParamsPreferringNames()
        {
            string newWorkspace = Context.WorkspaceName ?? WorkspaceParam;
            string newProject = Context.ProjectName ?? ProjectParam;
            string newPiece = Context.PieceName ?? PieceParam;
            string newObject = Context.FeatureName ?? ObjectParam;
            string newControl = Context.ControlName ?? ControlParam;

            List<Argument> args = CopyArguments();
            args[0].Value = newWorkspace;
            args[1].Value = newProject;
            args[2].Value = newPiece;
            args[3].Value = newObject;
            args[4].Value = newControl;
            args[5].Value = PropertyParam;
            return args;
        }

        public override Argument GetPieceArgument()
        {
            return Arguments[2];
        }

        private bool SupportsSummaryPieces()
        {
            if (IsPieceTemplate.HasValue == false)
            {
                return false;
            }
            // The version is parsed from its first two dot-separated parts, so it needs at least
            // two numeric parts or the parse throws. Because && binds tighter than ||, the test
            // reads (major == 22 && minor >= 7) || major > 22. For example, "22.7" and "23.0"
            // pass, while "22.6" does not.
            string version = Client.Api.GetVersion();
            int major = int.Parse(version.Split('.')[0]);
            int minor = int.Parse(version.Split('.')[1]);
            this.SummaryPiecesAvailable = major == 22 && minor >= 7 || major > 22;
            if (SummaryPiecesAvailable)
            {
                // The summary path requires all of the following: a real piece rather than a
                // template, a control other than "Custom", the "Meas" property, and object and
                // control both given as names rather than ids according to Util.ParamIsId.
                if (IsPieceTemplate.Value == false && ControlParam != "Custom" && PropertyParam == "Meas"
                    && Util.ParamIsId(ObjectParam) == false)
                {
                    if (Util.ParamIsId(ControlParam) == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override bool OnlyUpdatableInActivePiece()
        {
            if (SupportsSummaryPieces())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the template flag without an evaluation. OnlyUpdatableInActivePiece needs this flag
        /// before it can return anything other than true.
        /// </summary>
        public void SetAsPieceTemplate(bool pieceTemplate)
        {
            IsPieceTemplate = pieceTemplate;
        }

        /// <summary>
        /// Looks up SPC controls by the piece's BaseName and the object name, then picks the first
        /// control whose Id equals ControlParam exactly; no match throws NotFoundException. This
        /// path sets FeatureName and ControlName but leaves Context.Feature and Context.Control as
        /// they were.
        /// </summary>
        private async Task<object> GetValueSummaryPiecesAlgorithm(IInspectorClient client, Workspace ws, Project p, PieceBase piece)
        {
            Context.FeatureName = ObjectParam;
            System.Collections.Generic.IEnumerable<SPCControl> controls = await client.GetSPCControl(ws, p, piece.BaseName, ObjectParam);
            SPCControl ctrl = controls.FirstOrDefault(e => e.Id == ControlParam);
            if (ctrl is null)
            {
                throw new NotFoundException();
            }
            Context.ControlName = ctrl.Id;
            object result = null;
            if (UDFProperty.HasValue(PropertyParam, ctrl, out result) == false)
            {
                throw new NotFoundException();
            }
            return result;
        }

        /// <summary>
        /// Resolves the measurement object and then its dimension for ControlParam, recording both
        /// ids and names. The stored control name comes from GetPreferredControlName rather than
        /// from the id.
        /// </summary>
        private async Task<object> GetValueNormalAlgorithm(IInspectorClient client, Workspace ws, Project p, PieceBase piece)
        {
            MeasurementObject mo = await client.GetMeasurementObjectAsync(ws, p, piece, ObjectParam);
            Context.Feature = mo.Id;
            Context.FeatureName = mo.Name;
            Dimension dim = await client.GetMeasurementObjectDimensionAsync(ws, p, piece, mo, ControlParam);
            if (dim is null)
            {
                throw new NotFoundException("Not found");
            }
            Context.Control = dim.Id;
            Context.ControlName = dim.GetPreferredControlName();
            object result = null;
            if (UDFProperty.HasValue(PropertyParam, dim, out result) == false)
            {
                throw new NotFoundException();
            }
            return result;
        }

        /// <summary>
        /// For every subtype the piece name here is BaseName. IsPieceTemplate is taken from the
        /// freshly resolved piece before the path check, so each evaluation decides the path for
        /// the current piece.
        /// </summary>
        private async Task<object> GetValue(IInspectorClient client)
        {
            Workspace ws = await client.GetWorkspaceAsync(WorkspaceParam);
            Context.Workspace = ws.Id;
            Context.WorkspaceName = ws.Name;

            Project p = await client.GetProjectAsync(ws, ProjectParam);
            Context.Project = p.Id;
            Context.ProjectName = p.Name;

            PieceBase piece = await client.GetPieceBaseAsync(ws, p, PieceParam);
            Context.Piece = piece.Id;
            Context.PieceName = piece.BaseName;
            IsPieceTemplate = piece.IsPieceTemplate;
            if (SupportsSummaryPieces())
            {
                return await GetValueSummaryPiecesAlgorithm(client, ws, p, piece);
            }
            return await GetValueNormalAlgorithm(client, ws, p, piece);
        }
    }
}
