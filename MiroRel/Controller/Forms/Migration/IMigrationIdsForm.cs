/*
 * Declares a migration form with a settable model. It raises close, cancel, convert and preview
 * events, and has methods to render, close, report progress and per-piece status, and display the
 * final result.
 */
using MiroRel.Controller.Forms.Migration;
using System;

namespace MiroRel.Controller.Forms.Migration
{
    public interface IMigrationIdsForm
    {
        event EventHandler OnClose;

        event EventHandler OnCancel;

        event EventHandler OnConvert;

        /// <summary>
        /// Preview is the only event here that carries its own argument type, PreviewEventArgs.
        /// </summary>
        event EventHandler<PreviewEventArgs> OnPreview;

        MigrationIdsFormModel Model { get; set; }

        void ShowForm();

        void Render();

        void CloseForm();

        void DisableFormEvents();

        void DisplayResult(bool isSuccessful);

        void SetProgress(int progress);

        void SetStatus(string pieceId, bool success);
    }
}
