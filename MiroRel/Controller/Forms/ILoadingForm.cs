/*
 * Loading form bound to a LoadingFormModel, with a cancel event, cursor backup and restore, and a
 * factory that creates new instances.
 */
using System;

namespace MiroRel.Controller.Forms
{
    public interface ILoadingForm
    {
        LoadingFormModel Model { get; set; }
        event EventHandler OnCancel;
        void ShowForm();
        void ShowForm(bool showButton);
        void CloseForm();

        void BackUpCursor();
        void RestoreCursor();

        void SetLoadingCursor();
    }


    public interface ILoadingFormFactory
    {
        ILoadingForm Create();
    }
}
