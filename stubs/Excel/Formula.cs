// Stand-in for Excel's formula calculation: a formula "=F(args)" calls the worksheet function F an
// add-in registered, with string, number, TRUE/FALSE and error literals, cell references ("A1",
// "$B$2:C4", "Sheet2!A1") and nested calls as arguments; IFERROR(x, y) gives y when x is an error.
// There are no operators other than a sign. An unknown function gives #NAME?, a function that throws
// gives #VALUE! (logged on stderr).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ExcelDna.Integration;

namespace ExcelStandIn
{
    /// <summary>A registered worksheet function ([ExcelFunction] method).</summary>
    internal sealed class Udf
    {
        public Udf(MethodInfo method, ExcelFunctionAttribute function)
        {
            Method = method;
            Parameters = method.GetParameters();
            AllowReference = Parameters.Select(p => p.GetCustomAttribute<ExcelArgumentAttribute>()?.AllowReference == true).ToArray();
            // Excel calculates macro-type functions that take references at every calculation.
            Volatile = function.IsMacroType && AllowReference.Any(a => a);
        }

        public readonly MethodInfo Method;
        public readonly ParameterInfo[] Parameters;
        public readonly bool[] AllowReference;
        public readonly bool Volatile;

        /// <summary>Calls the method: a reference is passed as ExcelReference where the argument allows
        /// it, else as its value (ExcelEmpty for an empty cell, object[,] for a block);
        /// an argument the formula leaves out is ExcelMissing.</summary>
        public object Invoke(List<object> args)
        {
            if (args.Count > Parameters.Length) return ExcelError.ExcelErrorValue;
            var values = new object[Parameters.Length];
            for (int i = 0; i < values.Length; i++)
            {
                var arg = i < args.Count ? args[i] : null;
                if (arg is Area area)
                {
                    arg = AllowReference[i] ? new ExcelReference(area.R1 - 1, area.R2 - 1, area.C1 - 1, area.C2 - 1, area.Sheet.SheetId)
                        : ((IExcelDnaHost)area.Sheet.App).GetValue(new ExcelReference(area.R1 - 1, area.R2 - 1, area.C1 - 1, area.C2 - 1, area.Sheet.SheetId));
                }
                values[i] = arg ?? ExcelMissing.Value;
                if (Parameters[i].ParameterType != typeof(object))
                {
                    try { values[i] = Convert.ChangeType(values[i], Parameters[i].ParameterType, CultureInfo.InvariantCulture); }
                    catch (Exception) { return ExcelError.ExcelErrorValue; }
                }
            }
            try
            {
                return Method.Invoke(null, values);
            }
            catch (TargetInvocationException e)
            {
                XlApplication.Log(Method.Name, e.InnerException);
                return ExcelError.ExcelErrorValue;
            }
        }
    }

    internal sealed class Evaluator
    {
        private static readonly ExcelError[] Errors = { ExcelError.ExcelErrorNA, ExcelError.ExcelErrorValue, ExcelError.ExcelErrorName, ExcelError.ExcelErrorRef };
        private readonly XlApplication app;
        private readonly XlWorksheet sheet;
        private readonly List<Area> refs;
        private string s;
        private int p;
        private bool skip, isVolatile;

        public Evaluator(XlApplication app, XlWorksheet sheet, List<Area> refs)
        {
            this.app = app;
            this.sheet = sheet;
            this.refs = refs;
        }

        /// <summary>The value of a formula; the cells it refers to are added to the list.</summary>
        public object Evaluate(string formula, out bool calledVolatile)
        {
            s = formula.Substring(1);
            p = 0;
            calledVolatile = false;
            try
            {
                var result = Value(Expression());
                Skip();
                if (p != s.Length) return ExcelError.ExcelErrorName;
                calledVolatile = isVolatile;
                return Result(result);
            }
            catch (FormatException)
            {
                return ExcelError.ExcelErrorName;
            }
        }

        /// <summary>Whether the formula calls a volatile function.</summary>
        public static bool IsVolatile(XlApplication app, string formula)
        {
            Udf udf;
            return Regex.Matches(formula, @"([A-Za-z_][\w.]*)\s*\(").Cast<Match>().Any(m => app.Functions.TryGetValue(m.Groups[1].Value, out udf) && udf.Volatile);
        }

        /// <summary>A function's result as a cell holds it.</summary>
        private static object Result(object value)
        {
            switch (value)
            {
                case null: case ExcelEmpty _: return 0.0;
                case string _: case double _: case bool _: case ExcelError _: return value;
                case object[,] block: return block.Length == 0 ? ExcelError.ExcelErrorValue : Result(block[0, 0]);
                case DateTime d: return d.ToOADate();
                case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.Decimal: return Convert.ToDouble(n);
                default: return ExcelError.ExcelErrorValue;
            }
        }

        /// <summary>A reference's value: its single cell's (0 when empty).</summary>
        private object Value(object value)
        {
            var area = value as Area;
            if (area == null) return value;
            // Wherever a single value is needed, a block of more than one cell gives #VALUE! here.
            // Excel instead uses implicit intersection, taking the cell the block shares with the
            // formula's row or column, or with dynamic arrays it spills the block.
            if (area.R1 != area.R2 || area.C1 != area.C2) return ExcelError.ExcelErrorValue;
            return area.Sheet.Get(area.R1, area.C1)?.Value ?? 0.0;
        }

        /// <summary>A literal, a reference (as Area) or a call's result.</summary>
        private object Expression()
        {
            Skip();
            if (p >= s.Length) throw new FormatException();
            char ch = s[p];
            if (ch == '"') return Text();
            if (ch == '-' || ch == '+')
            {
                p++;
                var v = Value(Expression());
                if (v is ExcelError) return v;
                // A sign before TRUE, FALSE or text gives #VALUE! here. Excel converts such values
                // where it can: =-TRUE gives -1 and =-"3" gives -3.
                if (!(v is double)) return ExcelError.ExcelErrorValue;
                return ch == '-' ? -(double)v : v;
            }
            if (char.IsDigit(ch) || ch == '.') return Number();
            if (ch == '#')
            {
                // Only the four errors in Errors are read as literals. Excel also accepts #DIV/0!,
                // #NUM! and #NULL!, which here throw FormatException, so Evaluate gives #NAME? for
                // the whole formula.
                var error = Errors.FirstOrDefault(e => string.CompareOrdinal(s, p, e.ToString(), 0, e.ToString().Length) == 0);
                if (error == null) throw new FormatException();
                p += error.ToString().Length;
                return error;
            }
            if (ch == '(')
            {
                p++;
                var v = Expression();
                Expect(')');
                return v;
            }
            string sheetName = null;
            if (ch == '\'')
            {
                int end = s.IndexOf("'!", p + 1, StringComparison.Ordinal);
                if (end < 0) throw new FormatException();
                sheetName = s.Substring(p + 1, end - p - 1).Replace("''", "'");
                p = end + 2;
            }
            else
            {
                int start = p;
                while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_' || s[p] == '.' || s[p] == '$')) p++;
                var word = s.Substring(start, p - start);
                if (p < s.Length && s[p] == '(')
                {
                    p++;
                    return Call(word);
                }
                if (p < s.Length && s[p] == '!')
                {
                    p++;
                    sheetName = word;
                }
                else if (string.Equals(word, "TRUE", StringComparison.OrdinalIgnoreCase)) return true;
                else if (string.Equals(word, "FALSE", StringComparison.OrdinalIgnoreCase)) return false;
                else p = start;
            }
            int r1, c1, r2, c2;
            if (!ParseCell(s, ref p, out r1, out c1)) throw new FormatException();
            r2 = r1;
            c2 = c1;
            if (p < s.Length && s[p] == ':')
            {
                p++;
                if (!ParseCell(s, ref p, out r2, out c2)) throw new FormatException();
            }
            var target = sheetName == null ? sheet : sheet.Book.Find(sheetName);
            if (target == null) return ExcelError.ExcelErrorRef;
            var area = new Area { Sheet = target, R1 = Math.Min(r1, r2), C1 = Math.Min(c1, c2), R2 = Math.Max(r1, r2), C2 = Math.Max(c1, c2) };
            refs.Add(area);
            return area;
        }

        private object Call(string name)
        {
            if (string.Equals(name, "IFERROR", StringComparison.OrdinalIgnoreCase))
            {
                var first = Value(Expression());
                Expect(',');
                bool skipped = skip;
                skip = skip || !(first is ExcelError);
                var second = Value(Expression());
                skip = skipped;
                Expect(')');
                return first is ExcelError ? second : first;
            }
            var args = new List<object>();
            Skip();
            if (p < s.Length && s[p] == ')') p++;
            else
            {
                while (true)
                {
                    Skip();
                    args.Add(p < s.Length && (s[p] == ',' || s[p] == ')') ? null : Expression());
                    Skip();
                    if (p < s.Length && s[p] == ',') p++;
                    else break;
                }
                Expect(')');
            }
            if (skip) return null;
            Udf udf;
            if (!app.Functions.TryGetValue(name, out udf)) return ExcelError.ExcelErrorName;
            isVolatile |= udf.Volatile;
            return udf.Invoke(args);
        }

        private object Text()
        {
            var text = new StringBuilder();
            for (p++; ; p++)
            {
                if (p >= s.Length) throw new FormatException();
                if (s[p] == '"')
                {
                    if (p + 1 < s.Length && s[p + 1] == '"') p++;
                    else break;
                }
                text.Append(s[p]);
            }
            p++;
            return text.ToString();
        }

        private object Number()
        {
            var m = Regex.Match(s.Substring(p), @"^(\d+\.?\d*|\.\d+)([eE][+-]?\d+)?");
            if (!m.Success) throw new FormatException();
            p += m.Length;
            return double.Parse(m.Value, CultureInfo.InvariantCulture);
        }

        private void Skip()
        {
            while (p < s.Length && s[p] == ' ') p++;
        }

        private void Expect(char ch)
        {
            Skip();
            if (p >= s.Length || s[p] != ch) throw new FormatException();
            p++;
        }

        /// <summary>Reads a cell address ("B3", "$B$3") at the position.</summary>
        internal static bool ParseCell(string text, ref int pos, out int row, out int column)
        {
            var m = Regex.Match(text.Substring(pos), @"^\$?([A-Za-z]{1,3})\$?(\d{1,7})");
            row = column = 0;
            if (!m.Success) return false;
            column = m.Groups[1].Value.ToUpperInvariant().Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1);
            row = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            if (row < 1 || row > 1048576 || column > 16384) return false;
            pos += m.Length;
            return true;
        }

        /// <summary>The block an address ("A1", "A1:C3", a sheet name before "!" ignored) names, or null.</summary>
        internal static Area ParseAddress(string address)
        {
            var text = address.Substring(address.LastIndexOf('!') + 1).Trim();
            int pos = 0, r1, c1, r2, c2;
            if (!ParseCell(text, ref pos, out r1, out c1)) return null;
            r2 = r1;
            c2 = c1;
            if (pos < text.Length && text[pos] == ':')
            {
                pos++;
                if (!ParseCell(text, ref pos, out r2, out c2)) return null;
            }
            if (pos != text.Length) return null;
            return new Area { R1 = Math.Min(r1, r2), C1 = Math.Min(c1, c2), R2 = Math.Max(r1, r2), C2 = Math.Max(c1, c2) };
        }

        public static string ColumnName(int column)
        {
            var name = "";
            for (; column > 0; column = (column - 1) / 26) name = (char)('A' + (column - 1) % 26) + name;
            return name;
        }

        public static string CellName(int row, int column, bool rowAbsolute = false, bool columnAbsolute = false)
        {
            return (columnAbsolute ? "$" : "") + ColumnName(column) + (rowAbsolute ? "$" : "") + row.ToString(CultureInfo.InvariantCulture);
        }
    }
}
