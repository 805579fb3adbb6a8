namespace MiroRel.Logic.Core
{
    using ExcelDna.Integration;
    using MiroRel.Logic.Undo;
    using MiroRel.Util;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Wraps formula text as =IFERROR(call,value) so a cell keeps showing its last value where the
    /// call cannot run, and rewrites the cells of updated formulas with their new values.
    /// </summary>
    public class IFErrorMacro : IIFErrorMacro
    {
        private const string IfErrorStart = "=IFERROR(";

        /// <summary>
        /// Table entry that ReportSheet counts as inserted without writing the cell.
        /// </summary>
        private const string NoIfError = "noIfError";

        public event EventHandler<ProgressReport> OnProgress;

        private IReportWorkbook ReportWorkbook { get; set; }

        private FormulaUtil FormulaUtil { get; set; }

        public IFErrorMacro(IReportWorkbook workbook)
        {
            this.ReportWorkbook = workbook;
            this.FormulaUtil = new FormulaUtil();
        }

        /// <summary>
        /// =PW_A(1) with 2.5 gives =IFERROR(PW_A(1),2.5); text already wrapped keeps its call and
        /// gets the new value. An error in place of a value gives what the cell shows for it.
        /// </summary>
        public static string AddIfErrorFormula(string udf, object value, Exception lastError = null)
        {
            if ((value == null && lastError != null) || value is Exception)
            {
                value = IntegrityUtil.CellMessage(value ?? lastError);
            }
            return IfErrorStart + CallOf(udf) + "," + ToLiteral(value) + ")";
        }

        public static bool StartsWithIfError(string formula)
        {
            return formula.StartsWith(IfErrorStart, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Per sheet, the cells of the formulas are written again in one table with each formula's
        /// new value as fallback. A cell whose text is anything but one PW_ call, wrapped or not,
        /// is left as it is.
        /// </summary>
        public async Task UpdateTableMacro(List<IFormula> formulaItems)
        {
            foreach (var group in formulaItems.GroupBy(e => e.ReportSheetId))
            {
                var sheet = this.ReportWorkbook.Sheets.Find(e => e.Id == group.Key);
                if (sheet == null)
                {
                    continue;
                }

                var table = new UDFTableCreatorHelper();
                foreach (var formula in group)
                {
                    var text = sheet.GetCellFormula(formula.ColumnIndex, formula.RowIndex);
                    table.Add(this.IsSingleCall(text) ? AddIfErrorFormula(text, formula.Value, formula.LastError) : NoIfError, formula.RowIndex, formula.ColumnIndex);
                }

                sheet.OnInsertProgress += this.Sheet_OnInsertProgress;
                try
                {
                    await sheet.InsertUDFTableAsync(table.Create(), table.GetInitColIndex(), table.GetInitRowIndex(), false, InsertType.UpdateFormula);
                }
                finally
                {
                    sheet.OnInsertProgress -= this.Sheet_OnInsertProgress;
                }
            }
        }

        private void Sheet_OnInsertProgress(object sender, ProgressReport e)
        {
            this.OnProgress?.Invoke(this, e);
        }

        /// <summary>
        /// =PW_A(1) and =IFERROR(PW_A(1),"x") are single calls; =PW_A(1)+1 is not.
        /// </summary>
        private bool IsSingleCall(string text)
        {
            if (text == null || this.FormulaUtil.CountPWFormulas(text) != 1)
            {
                return false;
            }
            var call = CallOf(text);
            var open = call.IndexOf('(');
            return call.StartsWith("PW_", StringComparison.OrdinalIgnoreCase) && open > 0 && Scan(call, open + 1, ")") == call.Length - 1;
        }

        /// <summary>
        /// The formula without "=", or the first argument of its IFERROR.
        /// </summary>
        private static string CallOf(string formula)
        {
            if (!StartsWithIfError(formula))
            {
                return formula.TrimStart('=');
            }
            return formula.Substring(IfErrorStart.Length, Scan(formula, IfErrorStart.Length, ",)") - IfErrorStart.Length);
        }

        /// <summary>
        /// Index of the first of the stop characters outside quoted text and nested parentheses.
        /// </summary>
        private static int Scan(string text, int start, string stops)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') quoted = !quoted;
                else if (quoted) continue;
                else if (depth == 0 && stops.IndexOf(c) >= 0) return i;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
            }
            return text.Length;
        }

        /// <summary>
        /// The value as a formula literal: "text" (inner quotes doubled), a number, TRUE/FALSE or
        /// an error such as #VALUE!; no value gives "".
        /// </summary>
        private static string ToLiteral(object value)
        {
            switch (value)
            {
                case null:
                    return "\"\"";
                case bool b:
                    return b ? "TRUE" : "FALSE";
                case ExcelError error:
                    return error.ToString();
                case DateTime date:
                    return date.ToOADate().ToString("R", CultureInfo.InvariantCulture);
                case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal:
                    return Convert.ToDouble(n, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
                default:
                    return "\"" + value.ToString().Replace("\"", "\"\"") + "\"";
            }
        }
    }
}
