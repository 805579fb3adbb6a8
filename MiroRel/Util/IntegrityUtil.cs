/*
 * Turns UDF results that are exceptions into cell values and, on request, into an input-message
 * tooltip on the calling cell. GetIntegrityError classifies a result, CellErrors maps that class
 * to what the cell shows, and CheckIntegrity combines the two. When the static displayError flag
 * is set, CheckIntegrity also queues AddValidationMessage. The flag and errorCell are static and
 * shared by every instance, and constructing an instance resets both.
 */
#region

using ExcelDna.Integration;
using IMOpenAPI;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.TaskPane;
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using Exception = System.Exception;
using Range = Microsoft.Office.Interop.Excel.Range;
using MiroRel.Polyworks;
using Application = Microsoft.Office.Interop.Excel.Application;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

#endregion

namespace MiroRel.Util
{
    public class IntegrityUtil : IIntegrityUtil
    {
        #region Instanciation

        public IntegrityUtil()
        {
            displayError = false;
            errorCell = null;
        }

        #endregion

        #region Members

        /// <summary>
        /// Callers set this to request one tooltip; CheckIntegrity clears it after queueing, so
        /// only the next error gets a message.
        /// </summary>
        public static bool displayError = false;
        public static Range errorCell = null;

        public enum IntegrityError
        {
            None,
            Empty,
            Value,
            Missing
        }

        /// <summary>
        /// None and Empty show an empty string, Value shows Excel's #VALUE! error, and Missing
        /// shows the text #MISSING!.
        /// </summary>
        public static readonly Dictionary<IntegrityError, object> CellErrors =
            new Dictionary<IntegrityError, object>
            {
                {
                    IntegrityError.None,
                    ""
                },
                {
                    IntegrityError.Empty,
                    ""
                },
                {
                    IntegrityError.Value,
                    ExcelError.ExcelErrorValue
                },
                {
                    IntegrityError.Missing,
                    "#MISSING!"
                },
                
            };

        /// <summary>
        /// Has no Value entry, and CheckIntegrity never looks one up because it skips the tooltip
        /// for Value errors.
        /// </summary>
        private static Dictionary<IntegrityError, string> TooltipErrors = new Dictionary<IntegrityError, string>
        {
            {IntegrityError.None, "" },
            {IntegrityError.Empty, "Object is empty" },
            {IntegrityError.Missing, "Object not found" },
            
        };

        #endregion

        #region PublicMethods

        public static object GetNotConnectedError()
        {
            return CellErrors[IntegrityError.Value];
        }
        public object CheckIntegrity(object udfResult, ExcelReference caller)
        {
            // Update UI sign
            var iError = GetIntegrityError(udfResult);
            dynamic res = null;

            if (iError == IntegrityError.None)
            {
                res = udfResult;
            }
            else
            {
                // Value errors get no tooltip. Validation changes go through COM from macro
                // context, so the tooltip is queued to run after the UDF returns.
                if (displayError && iError != IntegrityError.Value)
                {
                    // This is required because COM object cannot be set as value ; 
                    ExcelAsyncUtil.QueueAsMacro(delegate
                    {
                        AddValidationMessage(caller, TooltipErrors[iError]);
                    });
                    displayError = false; // Will avoid showing the error multiple times
                }
                // Example: a RestException with status 404 becomes Missing, so the cell shows
                // #MISSING! and, if requested, the tooltip "Object not found".
                res = CellErrors[iError];
            }

            return res;
        }

        public static object CellMessage(object udfresult)
        {
            var err = GetIntegrityError(udfresult);
            return CellErrors[err];
        }

        public void RemoveValidationMessage(Range range)
        {
            if (range == null)
            {
                return;
            }

            try
            {
                // Any failure here is swallowed, and errorCell is then left unchanged.
                range.Validation.Delete();
                errorCell = null;
            }
            catch (Exception)
            {
                // Fail silently
            }
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// RestException is checked first: a StatusCode property holding HttpStatusCode.NotFound
        /// means Missing, and any other status means Value. NullReferenceException means Value and
        /// NotFoundException means Missing. Every other value, including ordinary results and other
        /// exceptions, counts as None.
        /// </summary>
        public static IntegrityError GetIntegrityError(object value)
        {
            if (value is RestException)
            {
                var code = GetPropertyValue(value, "StatusCode");

                if (code is HttpStatusCode)
                {
                    var status = (HttpStatusCode)code;

                    if (status == HttpStatusCode.NotFound)
                    {
                        return IntegrityError.Missing;
                    }
                }

                return IntegrityError.Value;
            }
            
            if (value is NullReferenceException)
            {
                return IntegrityError.Value;
            }

            if (value is NotFoundException)
            {
                return IntegrityError.Missing;
            }

            return IntegrityError.None;
        }

        private static object GetPropertyValue(object obj, string property)
        {
            return obj.GetType().GetProperty(property).GetValue(obj, null);
        }

        private void AddValidationMessage(ExcelReference caller, string message = "Error!", string title = "")
        {
            if (caller == null)
            {
                return;
            }

            var range = GetCellRange(caller);

            // An empty message, as mapped for None, adds no validation.
            if (message != "")
            {
                try
                {
                    // An input-only validation never rejects entries. It serves only to make Excel
                    // show InputTitle and InputMessage when the cell is selected.
                    range.Validation.Add(XlDVType.xlValidateInputOnly, XlDVAlertStyle.xlValidAlertStop,
                        XlFormatConditionOperator.xlBetween);

                    range.Validation.InputTitle = title;
                    range.Validation.InputMessage = message;
                    range.Validation.ShowInput = true;
                }
                catch (COMException ex)
                {
                    Console.WriteLine(ex.ToString());
                }
                catch (Exception)
                {
                    // Fail silently
                }
            }
        }

        private Range GetCellRange(ExcelReference caller)
        {
            var xlApp = (Application) ExcelDnaUtil.Application;
            dynamic act = xlApp.ActiveCell;
            string ws = (string) XlCall.Excel(XlCall.xlSheetNm, caller);

            // xlSheetNm returns the bracketed workbook name before the sheet name, so
            // "[Book1.xlsx]Data" becomes "Data". That sheet is then looked up in the active
            // workbook.
            ws = ws.Substring(ws.IndexOf("]") + 1);
            Worksheet currentSheet = xlApp.ActiveWorkbook.Worksheets[ws];
            dynamic cells = currentSheet.Cells;
            // ExcelReference indexes are zero-based and Cells is one-based, so RowFirst 0 and
            // ColumnFirst 2 address Cells[1, 3], which is cell C1.
            dynamic targetCell = cells[caller.RowFirst + 1, caller.ColumnFirst + 1];
            return currentSheet.Range[targetCell, targetCell];
        }


        #endregion
    }
}
