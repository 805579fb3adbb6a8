/*
 * Reads one cell of a report table attached to a piece. GetValueFunc resolves workspace, project,
 * piece and table from the id-or-name arguments, recording each Id and Name in Context. It then
 * checks the table's shape and the indices, and returns the cell as a double when
 * ReportTableParser accepts it or as the raw string otherwise. Arguments fill six positional
 * slots: workspace, project, piece, table, column index and row index. The indices are parsed to
 * int at construction and written back as strings by the parameter-listing methods.
 */
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Polyworks;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MiroRel.Logic.Core.UDF
{
    public class PW_ReportTableValue : PWFormula
    {
        public string WorkspaceParam { get; set; }
        public string ProjectParam { get; set; }
        public string PieceParam { get; set; }
        public string TableParam { get; set; }
        /// <summary>
        /// Zero-based column index, checked against the width of row 0 when the formula is
        /// evaluated.
        /// </summary>
        public int ColIndexParam { get; set; }
        public int RowIndexParam { get; set; }
        public PW_ReportTableValue(IInspectorClient c, List<Argument> arguments) : base(c, GetName(), arguments)
        {
            Init();
        }

        private void Init()
        {
            ValidateParams(this.Arguments);

            WorkspaceParam = this.Arguments[0].Value.ToString();
            ProjectParam = this.Arguments[1].Value.ToString();
            PieceParam = this.Arguments[2].Value.ToString();
            TableParam = this.Arguments[3].Value.ToString();
            // int.Parse throws for a non-integer argument, so a malformed index fails at
            // construction. A negative index is accepted here and rejected only at evaluation.
            ColIndexParam = int.Parse(this.Arguments[4].Value.ToString());
            RowIndexParam = int.Parse(this.Arguments[5].Value.ToString());
            Context = new Context() { WorkspaceIdOrName = WorkspaceParam, ProjectIdOrName = ProjectParam,
                PieceIdOrName = PieceParam };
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
        /// Returns a new formula with slot 2, the piece, replaced. The table is then looked up by
        /// the same TableParam in that piece.
        /// </summary>
        public override IFormula ReplaceInput(string pieceParam, List<Argument> newParams = null)
        {
            List<Argument> args = this.CopyArguments(newParams);
            args[2].Value = pieceParam;
            return new PW_ReportTableValue(Client, args);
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

            ReportItemTable table = await client.GetReportTableAsync(ws, p, piece, TableParam);
            Context.ReportItemTable = table.Id;
            Context.ReportItemTableName = table.Name;

            // Content is read as a list of rows of cells. An empty table or an empty first row
            // gives NotFoundException.
            if (table.Content.Count == 0)
            {
                throw new NotFoundException("Not found");
            }

            if (table.Content[0].Count == 0)
            {
                throw new NotFoundException("Not found");
            }
            // Both indices are zero-based and bounded using row 0 for the width. For example, with
            // 3 rows whose first row has 4 cells, columns 0 to 3 and rows 0 to 2 pass, while
            // column 4 or row -1 throws NotFoundException.
            if (ColIndexParam < 0 || ColIndexParam >= table.Content[0].Count)
            {
                throw new NotFoundException("Not found");
            }
            if (RowIndexParam < 0 || RowIndexParam >= table.Content.Count)
            {
                throw new NotFoundException("Not found");
            }

            object result = null;
            double resultD = 0;
            // The cell is indexed by row first, then by column.
            string col = table.Content[RowIndexParam][ColIndexParam];
            // A cell that ReportTableParser parses becomes a boxed double; any other content is
            // returned unchanged as a string.
            if(ReportTableParser.TryParse(col, out resultD))
            {
                result = resultD;
            }
            else
            {
                result = col;
            }
            return result;

        }

        /// <summary>
        /// The indices are always the stored integers written as strings. Only the name slots fall
        /// back to the raw inputs when no evaluation has set names.
        /// </summary>
        public override List<Argument> GetParamsPreferringNames()
        {
            string newWorkspace = Context.WorkspaceName ?? WorkspaceParam;
            string newProject = Context.ProjectName ?? ProjectParam;
            string newPiece = Context.PieceName ?? PieceParam;
            string newTable = Context.ReportItemTableName ?? TableParam;

            List<Argument> args = CopyArguments();
            args[0].Value = newWorkspace;
            args[1].Value = newProject;
            args[2].Value = newPiece;
            args[3].Value = newTable;
            args[4].Value = this.ColIndexParam.ToString();
            args[5].Value = this.RowIndexParam.ToString();
            return args;
        }

        public override List<string> GetParamsAsNames()
        {
            return new List<string>
            {
                Context.WorkspaceName, Context.ProjectName, Context.PieceName, Context.ReportItemTableName,
                this.ColIndexParam.ToString(), this.RowIndexParam.ToString()
            };
        }

        public override List<string> GetParmsAsIDs()
        {
            return new List<string>
            {
                Context.Workspace, Context.Project, Context.Piece, Context.ReportItemTable,
                this.ColIndexParam.ToString(), this.RowIndexParam.ToString()
            };
        }

        public static new string GetName()
        {
            return "PW_ReportTableValue";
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
