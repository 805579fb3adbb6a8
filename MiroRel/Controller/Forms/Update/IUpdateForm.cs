/*
 * Declares the update form, with a settable model and a status-column flag. It raises cancel,
 * continue and quit events, and has methods that draw its parts, show or close it, and enable or
 * show its buttons.
 */
using MiroRel.Logic.UI.Forms.Update;
using System;

namespace MiroRel.Controller.Forms.Update
{
    public interface IUpdateForm
    {
        Boolean HideStatusColumn { get; set; }
        UpdateFormModel Model { get; set; }

        event EventHandler OnCancel;
        event EventHandler OnContinue;
        /// <summary>
        /// Handlers receive an IQuitFormEvent and can call CancelQuit on it.
        /// </summary>
        event EventHandler<IQuitFormEvent> OnQuit;

        void ActivateForm();

        void Draw();

        void DrawProjects();

        void DrawTitle();

        void EnableCancel(Boolean enable);

        void EnableContinue(Boolean enable);

        void ShowHideCancelButton(Boolean show);

        void ShowHideCloseButton(Boolean show);

        void ShowHideContinueButton(Boolean show);

        void ShowForm();

        void CloseForm();

        void SetLangModel(UpdateFormControllerLangModel langModel);

        void DrawWarning();

    }
}
