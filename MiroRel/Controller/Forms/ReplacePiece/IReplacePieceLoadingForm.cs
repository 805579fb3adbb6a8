/*
 * Declares a loading form that takes a language model, can be shown and closed, and raises a
 * cancel event.
 */
using MiroRel.Logic.UI.Forms.ReplacePiece;
using System;

namespace MiroRel.Controller.Forms.ReplacePiece
{
    public interface IReplacePieceLoadingForm
    {
        event EventHandler OnCancel;

        void SetLangModel(ReplacePieceLoadingFormLangModel langModel);

        void ShowForm();

        void CloseForm();
    }
}
