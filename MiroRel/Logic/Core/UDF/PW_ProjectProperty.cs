/*
 * Evaluates a named property of a project. It resolves the workspace and then the project by id or
 * name, records their ids and names in Context for the listing methods, and passes the Project to
 * UDFProperty.HasValue. There is no piece slot: the three arguments are workspace, project and
 * property, GetPieceArgument returns null, and ReplaceInput ignores the piece it is given.
 */
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{
    public class PW_ProjectProperty : PWFormula
    {
        private string WorkspaceParam { get; set; }
        private string ProjectParam { get; set; }
        private string PropertyParam { get; set; }
        public PW_ProjectProperty(IInspectorClient c, List<Argument> prms) : base(c, GetName(), prms)
        {
            Init();
        }

        private void Init()
        {
            ValidateParams(this.Arguments);
            WorkspaceParam = this.Arguments[0].Value.ToString();
            ProjectParam = this.Arguments[1].Value.ToString();
            PropertyParam = this.Arguments[2].Value.ToString();
            // Context gets no piece input because this formula never resolves a piece.
            Context = new Context() { WorkspaceIdOrName = WorkspaceParam, ProjectIdOrName = ProjectParam };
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
        /// changePiece is not used, and the result is a new formula over the copied arguments. The
        /// formula's value therefore does not depend on the piece passed in.
        /// </summary>
        public override IFormula ReplaceInput(string changePiece, List<Argument> newParams = null)
        {
            List<Argument> args = this.CopyArguments(newParams);
            return new PW_ProjectProperty(Client, args);
        }

        public override async Task<object> GetValueFunc(IInspectorClient client)
        {
            Workspace w = await client.GetWorkspaceAsync(WorkspaceParam);
            Context.Workspace = w.Id;
            Context.WorkspaceName = w.Name;
            Project p = await client.GetProjectAsync(w, ProjectParam);
            Context.Project = p.Id;
            Context.ProjectName = p.Name;

            object result = null;
            // A property that HasValue can't read raises NotFoundException instead of returning
            // null.
            if (UDFProperty.HasValue(PropertyParam, p, out result) == false)
            {
                throw new NotFoundException();
            }

            return result;
        }


        public override List<string> GetParamsAsNames()
        {
            return new List<string>()
            {
                Context.WorkspaceName, Context.ProjectName, PropertyParam
            };
        }

        public override List<string> GetParmsAsIDs()
        {
            return new List<string>()
            {
                Context.Workspace, Context.Project, PropertyParam
            };
        }

        /// <summary>
        /// Names from an earlier evaluation win over the raw inputs; before any evaluation, the
        /// inputs return unchanged.
        /// </summary>
        public override List<Argument> GetParamsPreferringNames()
        {
            string newWorkspace = Context.WorkspaceName ?? WorkspaceParam;
            string newProject = Context.ProjectName ?? ProjectParam;

            List<Argument> args = CopyArguments();
            args[0].Value = newWorkspace;
            args[1].Value = newProject;
            args[2].Value = PropertyParam;
            return args;
        }

        public static new string GetName()
        {
            return "PW_ProjectProperty";
        }

        /// <summary>
        /// There is no piece slot, so there is no piece argument to return.
        /// </summary>
        public override Argument GetPieceArgument()
        {
            return null;
        }

        public override bool OnlyUpdatableInActivePiece()
        {
            return false;
        }
    }
}
