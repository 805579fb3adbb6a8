using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Forms;
using MiroRel.Logic.IO;
using MiroRel.Util;

namespace MiroRel.Controller.Util
{
    public class ExcelSaveUtil : IExcelSaveUtil
    {
        /// <summary>
        /// Keys mix XlFileFormat and XlFixedFormatType values, so the key type is object;
        /// SaveAsExcel picks export or SaveAs by the runtime type of the chosen key.
        /// </summary>
        private static readonly Dictionary<object, string> _ExcelSaveFilter = new Dictionary<object, string>
        {
            {XlFileFormat.xlOpenXMLWorkbook, "Excel Workbook(*.xlsx)|*.xlsx"},
            {XlFileFormat.xlOpenXMLWorkbookMacroEnabled, "Excel Macro-Enabled Workbook (*.xlsm)|*.xlsm"},
            {XlFileFormat.xlExcel12, "Excel Binary Workbook (*.xlsb)|*.xlsb"},
            {XlFileFormat.xlExcel8, "Excel 97-2003 Workbook (*.xls)|*.xls"},
            {XlFileFormat.xlCSVUTF8, "CSV UTF-8 (*.csv)|*.csv"},
            {XlFileFormat.xlWebArchive, "Single File Web Page (*.mht;*.mhtml)|*.mht;*.mhtml"},
            {XlFileFormat.xlHtml, "Web Page (*.htm;*.html)|*.htm;*.html"},
            {XlFileFormat.xlOpenXMLTemplate, "Excel Template (*.xltx)|*.xltx"},
            {XlFileFormat.xlOpenXMLTemplateMacroEnabled, "Excel Macro-Enabled Template (*.xltm)|*.xltm"},
            {XlFileFormat.xlTemplate, "Excel 97-2003 Template (*.xlt)|*.xlt"},
            {XlFileFormat.xlCurrentPlatformText, "Text (Tab delimited) (*.txt)|*.txt"},
            {XlFileFormat.xlUnicodeText, "Unicode Text (*.txt)|*.txt"},
            {XlFileFormat.xlXMLSpreadsheet, "XML Spreadsheet 2003 (*.xml)|*.xml"},
            {XlFileFormat.xlExcel5, "Microsoft Excel 5.0/95 Workbook (*.xls)|*.xls"},
            {XlFileFormat.xlCSV, "CSV (Comma delimited) (*.csv)|*.csv"},
            {XlFileFormat.xlTextPrinter, "Formatted Text (Space delimited) (*.prn)|*.prn"},
            {XlFileFormat.xlTextMac, "Text (Macintosh) (*.txt)|*.txt"},
            {XlFileFormat.xlTextMSDOS, "Text (MS-DOS) (*.txt)|*.txt"},
            {XlFileFormat.xlCSVMac, "CSV (Macintosh) (*.csv)|*.csv"},
            {XlFileFormat.xlCSVMSDOS, "CSV (MS-DOS) (*.csv)|*.csv"},
            {XlFileFormat.xlDIF, "DIF (Data Interchange Format) (*.dif)|*.dif"},
            {XlFileFormat.xlSYLK, "SYLK (Symbolic Link) (*.slk)|*.slk"},
            {XlFileFormat.xlOpenXMLAddIn, "Excel Add-in (*.xlam)|*.xlam"},
            {XlFileFormat.xlAddIn, "Excel 97-2003 Add-in (*.xla)|*.xla"},
            {XlFixedFormatType.xlTypePDF, "PDF (*.pdf)|*.pdf"},
            {XlFixedFormatType.xlTypeXPS, "XPS Document (*.xps)|*.xps"},
            {XlFileFormat.xlOpenXMLStrictWorkbook, "Strict Open XML Spreadsheet (*.xlsx)|*.xlsx"},
            {XlFileFormat.xlOpenDocumentSpreadsheet, "OpenDocument Spreadsheet (*.ods)|*.ods"}
        };
        IFileService FileService { get; set; }
        ICustomDialog Dialog { get; set; }
        public ExcelSaveUtil(ICustomDialog view)
        {
            FileService = new MiroRel.Util.FileService();
            Dialog = view;
        }
        public ExcelSaveUtil(IFileService fileService, ICustomDialog dialog)
        {
            FileService = fileService;
            Dialog = dialog;
        }

        /// <summary>
        /// open the save dialog when closing a workbook and if the save dialog does not open it checks if the document has been saved if not it lets the user save the workbook
        /// </summary>
        /// <param name="wb">the workbook that is being closed</param>
        
        public void DefaultSaveExcel(Microsoft.Office.Interop.Excel.Workbook wb,ref bool cancel)
        {
            try
            {
                // Non-file URIs are skipped, so workbooks opened from a web location are never
                // prompted here.
                if (!new Uri(wb.FullName).IsFile)
                {
                    return;
                }
                //no saving because the workbook is connected through sharepoint or similar
                if (wb.MultiUserEditing == true)
                {
                    return;
                }
            }
            catch (Exception) {}
            // Repeats until the workbook counts as saved or the close is cancelled; a failed or
            // cancelled Save As asks again.
            while (!wb.Saved && !cancel)
            {
                DialogResponse result = ShowMessageDialogSave();
                if (result == DialogResponse.YES)
                {
                    // An existing file that is still open in use is saved in place without a
                    // dialog, and the loop ends at once.
                    if (FileService.Exists(wb.FullName) && FileService.IsInUse(wb.FullName))
                    {
                        SaveExcel(wb);
                        return;
                    }
                    else
                    {
                        SaveAsExcel(wb);//show excel save as dialogue, the loop ensures that no unsaved files are closed
                    }
                }
                else if (result == DialogResponse.NO)
                {
                    // Marking the workbook saved makes Excel close it without its own prompt,
                    // which throws away the changes.
                    wb.Saved = true;
                }

                else if (result == DialogResponse.Cancel)
                {
                    cancel = true;
                }
            }
        }
        /// <summary>
        /// open a save dialog before opening the Polyworks Connection taskpane
        /// </summary>
        /// <param name="wb">The workbook with ExcelID customprop</param>
        public void ShowUnsavedExcel(Microsoft.Office.Interop.Excel.Workbook wb, ref bool result)
        {
            //the document already exists on disk
            if (FileService.Exists(wb.FullName) && FileService.IsInUse(wb.FullName))
            {
                result = true;
                return;
            }

            string dialogTitle = Resources.Language.language.RL0077;
            //The following workbook has not been saved. Do you want to save it?
            string dialogMsg = Resources.Language.language.RL0084;

            if (Dialog.ShowMessageBox(dialogMsg, dialogTitle) == DialogResponse.YES)
            {
                result = SaveAsExcel(wb);
            }
            else //no
            {
                result = false;
            }
        }

        /// <summary>
        /// added the save as dialog with all file extensions supported
        /// </summary>
        /// <param name="wb">The workbook with ExcelID customprop</param>
        private bool SaveAsExcel(Microsoft.Office.Interop.Excel.Workbook wb)
        {
            string errTitle = Resources.Language.language.RL0153;
            string errMsg = Resources.Language.language.RL0210;
            // The filter index 1 preselects the macro-enabled format for workbooks that contain a
            // VBA project, and 0 otherwise.
            SaveDialogResult result = Dialog.ShowExcelSaveWindow(wb.FullName, _ExcelSaveFilter, wb.HasVBProject ? 1 : 0);

            if (result.Result == DialogResponse.YES)
            {
                string path = result.File;
                // An existing target file is deleted first so SaveAs does not stop on an overwrite
                // prompt; a file that is in use is kept.
                if (FileService.Exists(path) && !FileService.IsInUse(path))
                {
                    FileService.Delete(path);
                }
                object outputType = result.Format;
                // Full type names are compared as well as types, so a value from another copy of
                // the interop types still matches.
                if (outputType.GetType() == typeof(XlFixedFormatType) || outputType.GetType().FullName == typeof(XlFixedFormatType).FullName)
                {
                    wb.ExportAsFixedFormat((XlFixedFormatType)outputType, path, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    // Export writes a separate file and leaves the workbook changed, so Saved is
                    // set by hand to let the close go on.
                    wb.Saved = true;
                    return true;
                }
                else if (outputType.GetType() == typeof(XlFileFormat) || outputType.GetType().FullName == XlFileFormat.xlOpenXMLWorkbook.GetType().FullName)
                {
                    try
                    {
                        wb.SaveAs(path, outputType, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                        wb.Save();//FIXES the problem of showing old data when opening the file again. Basically without this the one who was in charge of triggering repainting by writing in the cell
                        //had not done it yet.
                    }
                    catch (System.Runtime.InteropServices.COMException ex)
                    {
                        Log.LogEntry(ex);
                        // COM errors show Excel's own message text; other errors show the generic
                        // localized message.
                        Dialog.ShowMessageBox_Custom(ex.Message, errTitle);
                        return false;
                    }
                    catch (Exception ex)
                    {
                        Log.LogEntry(ex);
                        Dialog.ShowMessageBox_Custom(errMsg, errTitle);
                        return false;
                    }
                    return true;
                }
                // A format of any other type saves nothing but still returns true.
                return true;
            }
            return false;
        }

        private void SaveExcel(Microsoft.Office.Interop.Excel.Workbook wb)
        {
            wb.Save();
            // Saved is set after Save so the close loop in DefaultSaveExcel ends.
            wb.Saved = true;
        }

        /// <summary>
        /// Polyworks save dialog settings and call
        /// </summary>
        private DialogResponse ShowMessageDialogSave()
        {
            string dialogMessage = Resources.Language.language.RL0088;
            // Returns YES, NO or Cancel, which decide the save, discard or abort path in
            // DefaultSaveExcel.
            return Dialog.ShowMessageBoxCancel(dialogMessage, "Microsoft Excel");
        }
    }

    /// <summary>
    /// Carries the answer, target path and chosen format key from the Save As dialog; Format holds
    /// one of the filter dictionary keys.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class SaveDialogResult
    {
        public Forms.DialogResponse Result { get; set; }
        public string File { get; set; }
        public object Format { get; set; }
    }
}
