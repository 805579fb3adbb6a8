/*
 * Static worksheet-function entry points that turn a cell formula into a call on the report
 * workbook that owns the cell. Each PW_ method resolves the calling cell through Excel's caller
 * information and finds the report workbook whose name matches the caller's. While the application
 * is still starting, it just returns the cell's current value. Otherwise it parses every argument
 * into an Argument, keeping the source cell when the argument came from a reference, and passes
 * them with the caller data to that workbook's UDF object, whose result becomes the cell value.
 */
namespace MiroRel.Logic.Core.UDF
{
    using ExcelDna.Integration;
    using MiroRel.Util;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    public class PWFormulas
    {
        public static object PW_ProjectProperty(object workspace, object project, object property)
        {
            // The caller is resolved first because both the workbook lookup and the UDF call need
            // its workbook name and cell position.
            CallerData caller = GetCaller(GetCallerRange());

            IReportWorkbook executingWb = GetExecutingWorkbook(caller);

            // Checked before parsing, so during start-up the cell keeps the value it already holds
            // and argument parsing, which can throw, is skipped.
            if (IsStarting(ObmeVoApp.App, executingWb))
            {
                return GetCallerValue();
            }

            // Every argument must end up as text: a referenced empty cell becomes an empty string
            // and a referenced number becomes its text, while a wrong type or a multi-cell
            // reference throws.
            Argument parmW = ParseStringArgument(workspace);
            Argument parmP = ParseStringArgument(project);
            Argument parmProp = ParseStringArgument(property);
            return executingWb.UDF.UDF_PW_ProjectProperty(parmW, parmP, parmProp, caller);
        }

        public static object PW_PieceProperty(object workspace, object project, object piece, object property)
        {
            CallerData caller = GetCaller(GetCallerRange());

            IReportWorkbook executingWb = GetExecutingWorkbook(caller);

            if (IsStarting(ObmeVoApp.App, executingWb))
            {
                return GetCallerValue();
            }
            
            Argument parmW = ParseStringArgument(workspace);
            Argument parmP = ParseStringArgument(project);
            Argument parmPi = ParseStringArgument(piece);
            Argument parmProp = ParseStringArgument(property);
            return executingWb.UDF.UDF_PW_PieceProperty(parmW, parmP, parmPi, parmProp, caller);
        }

        public static object PW_ObjectProperty(object workspace, object project, object piece, object object_, object property)
        {
            CallerData caller = GetCaller(GetCallerRange());

            IReportWorkbook executingWb = GetExecutingWorkbook(caller);

            if (IsStarting(ObmeVoApp.App, executingWb))
            {
                return GetCallerValue();
            }
            
            Argument parmW = ParseStringArgument(workspace);
            Argument parmP = ParseStringArgument(project);
            Argument parmPi = ParseStringArgument(piece);
            Argument parmObj = ParseStringArgument(object_);
            Argument parmProp = ParseStringArgument(property);
            return executingWb.UDF.UDF_PW_ObjectProperty(parmW, parmP, parmPi, parmObj, parmProp, caller);
        }

        public static object PW_ControlPropertyFromObject(object workspace, object project, object piece, object object_, object controlID, object property)
        {
            CallerData caller = GetCaller(GetCallerRange());

            IReportWorkbook executingWb = GetExecutingWorkbook(caller);

            if (IsStarting(ObmeVoApp.App, executingWb))
            {
                return GetCallerValue();
            }
            
            Argument parmW = ParseStringArgument(workspace);
            Argument parmP = ParseStringArgument(project);
            Argument parmPi = ParseStringArgument(piece);
            Argument parmObj = ParseStringArgument(object_);
            Argument parmC = ParseStringArgument(controlID);
            Argument parmProp = ParseStringArgument(property);
            return executingWb.UDF.UDF_PW_ControlPropertyFromObject(parmW, parmP, parmPi, parmObj, parmC, parmProp, caller);
        }

        public static object PW_ControlPropertyFromControlView(object workspace, object project, object piece, object controlview, object object_, object control, object property)
        {
            CallerData caller = GetCaller(GetCallerRange());

            IReportWorkbook executingWb = GetExecutingWorkbook(caller);

            if (IsStarting(ObmeVoApp.App, executingWb))
            {
                return GetCallerValue();
            }
            
            Argument parmW = ParseStringArgument(workspace);
            Argument parmP = ParseStringArgument(project);
            Argument parmPi = ParseStringArgument(piece);
            Argument parmCV = ParseStringArgument(controlview);
            Argument parmObj = ParseStringArgument(object_);
            Argument parmC = ParseStringArgument(control);
            Argument parmProp = ParseStringArgument(property);
            return executingWb.UDF.UDF_PW_ControlPropertyFromControlView(parmW, parmP, parmPi, parmCV, parmObj, parmC, parmProp, caller);
        }

        public static object PW_ReportTableValue(object workspace, object project, object piece, object tableid, object colIndex, object rowIndex)
        {
            CallerData caller = GetCaller(GetCallerRange());

            IReportWorkbook executingWb = GetExecutingWorkbook(caller);

            if (IsStarting(ObmeVoApp.App, executingWb))
            {
                return GetCallerValue();
            }
            
            Argument parmW = ParseStringArgument(workspace);
            Argument parmP = ParseStringArgument(project);
            Argument parmPi = ParseStringArgument(piece);
            Argument parmT = ParseStringArgument(tableid);
            Argument parmCol = ParseStringArgument(colIndex);
            Argument parmRow = ParseStringArgument(rowIndex);

            return executingWb.UDF.UDF_PW_ReportTableValue(parmW, parmP, parmPi, parmT, parmCol, parmRow, caller);
        }

        /// <summary>
        /// Reflection lists every public static method whose name starts with "PW_", so a new
        /// function added here with that prefix is picked up with no other change.
        /// </summary>
        public static List<string> GetUDFNames()
        {
            List<string> names = new List<string>();
            MethodInfo[] methodInfos = typeof(PWFormulas).GetMethods();
            foreach (MethodInfo methodInfo in methodInfos)
            {
                if (methodInfo.IsStatic && methodInfo.Name.StartsWith("PW_"))
                {
                    names.Add(methodInfo.Name);
                }
            }
            return names;
        }

        private static ExcelReference GetCallerRange()
        {
            return (ExcelReference)XlCall.Excel(XlCall.xlfCaller);
        }

        public static bool IsStarting(IObmeVo app, IReportWorkbook executingWb)
        {
            // Once a report workbook matched the caller, the application counts as ready whatever
            // the other workbooks' state.
            if (executingWb != null) return false;

            // With no active report workbook, nothing is loaded yet.
            if (app.ActiveWorkbook == null)
            {
                return true;
            }
            else
            {
                // Excel holding more open workbooks than the application tracks means some are
                // still being registered; e.g. 3 open in Excel and 2 tracked returns true.
                if (app.ExcelApp.Workbooks.Count > app.Workbooks.Count) return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the calling cell's stored value, so a formula recalculated during start-up shows
        /// what it showed before instead of a new result.
        /// </summary>
        private static object GetCallerValue()
        {
            ExcelReference caller = (ExcelReference)XlCall.Excel(XlCall.xlfCaller);
            return caller.GetValue();
        }

        private static CallerData GetCaller(ExcelReference caller)
        {
            // The sheet name comes back as "[Book.xlsx]Sheet1"; splitting on ']' yields
            // "[Book.xlsx" and "Sheet1", and Substring(1) drops the leading bracket.
            string[] callerNames = ((string)XlCall.Excel(XlCall.xlSheetNm, caller)).Split(']');
            string workbookName = callerNames[0].Substring(1);
            string sheetName = callerNames[1];
            // Row and column are the caller's top-left cell, zero-based as ExcelReference gives
            // them.
            return new CallerData
            {
                WorkbookName = workbookName,
                SheetName = sheetName,
                ColumnFirst = caller.ColumnFirst,
                RowFirst = caller.RowFirst,
                SheetId = caller.SheetId,
                Reference = caller
            };
        }

        private static IReportWorkbook GetExecutingWorkbook(CallerData data)
        {
            IReportWorkbook currentWb = ObmeVoApp.App.ActiveWorkbook;

            // Returns null when there is no active report workbook, without searching the tracked
            // list.
            if (currentWb == null)
            {
                return null;
            }

            // The active workbook is tried first; otherwise the first tracked workbook with the
            // same name is used, or null if none matches.
            if (currentWb.Workbook.Name == data.WorkbookName)
            {
                return currentWb;
            }

            return ObmeVoApp.App.Workbooks.FirstOrDefault(e => e.Workbook.Name == data.WorkbookName);
        }

        private static Argument ParseStringArgument(object argument)
        {
            return ParseArgument<string>(argument);
        }

        private static Argument ParseIntArgument(object argument)
        {
            return ParseArgument<int>(argument);
        }

        /// <summary>
        /// Turns one raw worksheet argument into an Argument whose value must be of type T.
        /// </summary>
        private static Argument ParseArgument<T>(object argument)
        {
            object val = argument;
            // A reference is read for its cell value and keeps its cell as a RangeSelection, so
            // later code can tell the value came from a cell.
            if (val is ExcelReference)
            {
                val = (val as ExcelReference).GetValue();
                // An empty cell becomes "" and a number becomes its text, e.g. a cell holding 12
                // yields "12", before the type check runs.
                if (val is ExcelEmpty) val = "";
                if (val is double) val = val.ToString();
                if (!(val is T)) throw new Exception("invalid parameter type " + val);
                return new Argument(val, ParseReference((ExcelReference)argument));
            }
            else if (val is T)
            {
                // A direct value is accepted only if it already is T; unlike a referenced cell it
                // is not converted, so a number passed directly fails the string check.
                return new Argument(val);
            }
            else
            {
                // The message holds the offending value, which shows as empty when the value is
                // null.
                throw new Exception("invalid parameter type " + val);
            }
        }

        private static RangeSelection ParseReference(ExcelReference reference)
        {
            // Counts are inclusive spans, e.g. rows 4 to 4 give 1 and rows 4 to 6 give 3; anything
            // larger than one cell throws.
            int rowCount = reference.RowLast - reference.RowFirst + 1;
            int columnCount = reference.ColumnLast - reference.ColumnFirst + 1;
            if (rowCount > 1 || columnCount > 1)
            {
                throw new Exception("invalid range: references of multiple cells are not allowed");
            }
            // With the check passed, the result describes the single cell at the reference's
            // top-left position.
            return new RangeSelection(reference.RowFirst, reference.ColumnFirst, rowCount, columnCount);
        }
    }
}
