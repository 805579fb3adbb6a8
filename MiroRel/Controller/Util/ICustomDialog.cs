/*
 * Defines a three-way dialog result and a custom dialog contract covering message boxes with and
 * without cancel, a custom message box, and an Excel save window that returns a SaveDialogResult.
 */
using MiroRel.Controller.Forms;
using System;
using System.Collections.Generic;

namespace MiroRel.Controller.Util
{
    /// <summary>
    /// Holds Yes, No and Cancel; the ICustomDialog methods below return DialogResponse or
    /// SaveDialogResult, not this enum.
    /// </summary>
    public enum CustomDialogResult
    {
        Yes,
        No,
        Cancel
    }

    public interface ICustomDialog
    {
        DialogResponse ShowMessageBoxCancel( string message, string caption );

        SaveDialogResult ShowExcelSaveWindow( string name, Dictionary<object, String> formats, int extIndex );

        DialogResponse ShowMessageBox( string message, string caption );

        void ShowMessageBox_Custom( String message, string caption );
    }
}
