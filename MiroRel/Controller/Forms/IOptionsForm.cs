/*
 * Options form that exposes two settings as properties: whether to update automatically on
 * connect, and how warnings are reset. The OnLoad methods set the starting state of those
 * settings, OnContinue signals that the user went on, and ShowWarningMessage has a default
 * overload and one that takes custom text and caption.
 */
using MiroRel.Controller.Forms;
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Forms;
using System;

namespace MiroRel.Controller.Forms
{
    public interface IOptionsForm
    {
        event EventHandler OnContinue;

        MiroRel.Logic.IO.UpdateOnConnectOption AutomaticUpdate { get; set; }
        MiroRel.Logic.IO.ConfirmType ResetWarnings { get; set; }

        void ShowForm();
        void CloseForm();

        void OnLoadCheckedState(MiroRel.Logic.IO.UpdateOnConnectOption state);
        void OnLoadResetWarningsState(MiroRel.Logic.IO.ConfirmType state);

        void ShowWarningMessage(string text, string caption);
        void ShowWarningMessage();

        void SetLangModel(OptionsFormLangModel langModel);
    }
}
