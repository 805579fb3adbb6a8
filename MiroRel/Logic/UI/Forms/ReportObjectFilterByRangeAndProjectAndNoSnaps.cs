/*
 * Keeps formulas whose cell range passes the stored RangeSelection and whose workspace and project
 * match the workbook's active project; all snaps and objects of any other type are dropped. Filter
 * builds one project context from WbContext per call, then checks each object by its runtime type
 * and collects the accepted ones in input order.
 */
using System.Collections.Generic;
using System.Linq;
using MiroRel.Logic.Core;

namespace MiroRel.Logic.UI.Forms
{
    public class ReportObjectFilterByRangeAndProjectAndNoSnaps : IReportObjectFilter
    {
        private RangeSelection Range { get; set; }

        private WorkbookContext WbContext { get; set; }

        public ReportObjectFilterByRangeAndProjectAndNoSnaps(RangeSelection range, WorkbookContext wbContext)
        {
            Range = range;
            WbContext = wbContext;
        }

        public IEnumerable<IReportObject> Filter(IEnumerable<IReportObject> objs)
        {
            WorkbookContext ctx = WbContext;
            // The context is rebuilt from WbContext on every call, so changing the active project
            // or workspace between calls changes which formulas pass.
            PWInspector.Common.Models.Context projectContext = new PWInspector.Common.Models.Context()
            {
                Project = ctx.ActiveProject.Id,
                ProjectName = ctx.ActiveProject.Name,
                Workspace = ctx.ActiveWorkspace.Id,
                WorkspaceName = ctx.ActiveWorkspace.Name,
                WorkspaceFullPath = ctx.ActiveWorkspace.FullPath
            };

            List<IReportObject> newReportObjects = new List<IReportObject>();
            // An object that is neither IFormula nor PWSnap matches no branch and is left out; one
            // that is both is handled as a formula, because that test comes first.
            foreach (IReportObject obj in objs)
            {
                if (obj is IFormula formula)
                {
                    if (ShouldIncludeFormula(formula, ctx, projectContext))
                    {
                        newReportObjects.Add(obj);
                    }
                }
                else if (obj is PWSnap snap)
                {
                    if (ShouldIncludeSnap(snap))
                    {
                        newReportObjects.Add(obj);
                    }
                }
            }
            return newReportObjects;
        }

        private bool ShouldIncludeFormula(IFormula formula, WorkbookContext ctx, PWInspector.Common.Models.Context projectContext)
        {
            IFormula f = formula;
            // Both tests must hold: a formula inside the range but from another project is
            // rejected, and so is one in the active project but outside the range.
            if (Range.Contains(f.Cell.ColumnFirst, f.Cell.RowFirst, f.Cell.ColumnLast, f.Cell.RowLast)
                && projectContext.IsProjectContext(f.Context.WorkspaceIdOrName, f.Context.ProjectIdOrName))
            {
                return true;
            }
            return false;
        }

        private bool ShouldIncludeSnap(PWSnap snap)
        {
            // Returns false for every snap, so no PWSnap ever reaches the filtered list.
            return false;
        }
    }
}
