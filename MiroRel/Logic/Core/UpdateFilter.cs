/*
 * Decides whether a report context belongs to the set being updated, either by matching one
 * project in a list or by matching the active context.
 */
namespace MiroRel.Logic.Core
{
    using PWInspector.Common.Models;
    using System.Collections.Generic;

    public class UpdateFilter
    {
        public List<Context> Sources { get; private set; }
        private Context ActiveContext { get; set; }

        public UpdateFilter(List<Context> projects)
        {
            // This constructor leaves ActiveContext null and the other leaves Sources null, so
            // each filter matches by only one rule.
            this.Sources = projects == null ? new List<Context>() : projects;
        }

        public UpdateFilter(Context activeContext)
        {
            this.ActiveContext = activeContext;
        }

        public bool Contains(Context context)
        {
            bool containsCurrent = false;
            if (this.Sources != null && this.Sources.Count > 0)
            {
                string workspaceIdOrName = context.WorkspaceIdOrName;
                string projectIdOrName = context.ProjectIdOrName;
                foreach (Context ctx in this.Sources)
                {
                    if (ctx.IsProjectContext(workspaceIdOrName, projectIdOrName))
                    {
                        return true;
                    }
                }
            }

            if (this.ActiveContext != null)
            {
                // A context with no piece is matched at project level; one with a piece must match
                // the active context down to the piece.
                if (string.IsNullOrEmpty(context.PieceIdOrName))
                {
                    containsCurrent = this.ActiveContext.IsProjectContext(context.WorkspaceIdOrName, context.ProjectIdOrName);
                }
                else
                {
                    containsCurrent = this.ActiveContext.IsPieceContext(context.WorkspaceIdOrName, context.ProjectIdOrName, context.PieceIdOrName);
                }
            }

            return containsCurrent;
        }
    }
}
