/*
 * Second multi-piece workbook report form, created by the view factory from
 * ReportMultiPiecesWorkbookData. It is shown over a native parent window at a settable Location
 * and reports confirm, cancel and close through events.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using System;
using System.Drawing;

namespace MiroRel.Controller.Forms
{
    public interface IMultiPieceReportWorkbookSourceForm
    {
        event EventHandler OnClickConfirm;
        event EventHandler OnClickCancel;
        event EventHandler OnFormClosedEvent;
        Point Location { get; set; }

        void Close();
        void Show(IExcelNativeWindow parentForm);
        void SetLangModel(MultiPieceWorkbookSourceLangModel model);
    }
}
