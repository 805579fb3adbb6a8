/*
 * Declares an updated-pieces form with a settable model, a close event and a language model. Its
 * methods show the form, draw a given model and read back the current one.
 */
using System;

namespace MiroRel.Controller.Forms.Update
{
    public interface IUpdatedPiecesForm
    {
        UpdatedProjectModel Model { get; set; }

        event EventHandler OnClose;

        void ShowForm();

        void DrawUpdatedPieces(UpdatedProjectModel model);

        UpdatedProjectModel GetCurrentUpdatedPieces();

        void SetLangModel(UpdatePiecesFormControllerLangModel langModel);
    }
}
