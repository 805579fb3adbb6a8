/*
 * Declares ribbon operations: enabling or disabling the multi-piece report and replace-piece
 * buttons, setting an undo event type, and a save-as step for a workbook that returns a Boolean.
 */
using Microsoft.Office.Interop.Excel;
using MiroRel.Controller.Util;
using MiroRel.Logic.UI.Ribbon;
using System;

namespace MiroRel.Controller.Ribbon
{
    public interface IPolyworksRibbon
    {
        void EnableMultiPiecesReportButton();

        void DisableMultiPiecesReportButton();

        void EnableReplacePieceButton( Boolean isEnabled );

        void SetUndoEventType( string type );

        Boolean SaveAsFirst( Workbook w, ExcelSaveUtil u );
    }
}
