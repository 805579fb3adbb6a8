/*
 * Keeps only the report objects whose workspace, project and piece identifiers the stored
 * PieceContext accepts through IsPieceContext. The result is a new list that keeps the input
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using MiroRel.Logic.Core;
using PWInspector.Common.Models;

namespace MiroRel.Logic.UI.Forms
{
    public class ReportObjectFilterByPieceContext : IReportObjectFilter
    {
        public Context PieceContext { get; set; }

        public ReportObjectFilterByPieceContext(Context pieceContext)
        {
            PieceContext = pieceContext;
        }

        public IEnumerable<IReportObject> Filter(IEnumerable<IReportObject> objs)
        {
            // ToList runs the filter at once, so later changes to PieceContext do not alter a
            // result already returned.
            return objs.Where(f => { return IsPieceCtx(f); }).ToList();
        }

        private bool IsPieceCtx(IReportObject f)
        {
            return PieceContext.IsPieceContext(f.Context.WorkspaceIdOrName, f.Context.ProjectIdOrName, f.Context.PieceIdOrName);
        }
    }
}
