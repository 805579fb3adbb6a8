/*
 * Migration form bound to a MigrationFormModel. It raises convert, close and cancel events and can
 * be shown, redrawn, hidden, activated and closed.
 */
using System;

namespace MiroRel.Controller.Forms
{
    public interface IMigrationForm
    {
        event EventHandler OnConvert;
        event EventHandler OnClose;
        event EventHandler OnCancel;
        MigrationFormModel Model { get; set; }

        void ShowForm ();
        void Render();
        void CloseForm();
        void HideForm();
        void ActivateForm();
    }
}
