/*
 * Declares a form that takes a language model, raises a close event, and returns a DialogResponse
 * when shown.
 */
using System;

namespace MiroRel.Controller.Forms.Update
{
    public interface IUpdateOnConnectForm
    {
        DialogResponse ShowForm();

        void SetLangModel(UpdateOnConnectFormLangModel langModel);

        event EventHandler OnClose;
    }
}
