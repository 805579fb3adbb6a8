/*
 * Shows a prompt with a message and two buttons, made by the view factory, and returns the form's
 * DialogResponse. The captions are prepared once in the constructor from the language resources.
 * Each OpenWindow creates a new form, subscribes to its close event, passes it the captions and
 * shows it, and the close handler clears the Form reference.
 */
using MiroRel.Resources.Language;
using System;

namespace MiroRel.Controller.Forms.Update
{
    public class UpdateOnConnectController : IUpdateOnConnectController
    {
        /// <summary>
        /// Null before the first OpenWindow and again after the form raises OnClose.
        /// </summary>
        public IUpdateOnConnectForm Form { get; private set; }
        private UpdateOnConnectFormLangModel LangModel { get; set; }
        private MiroRel.Controller.Factory.IViewFactory Factory { get; set; }

        public UpdateOnConnectController(MiroRel.Controller.Factory.IViewFactory factory)
        {
            Factory = factory;
            // Built once, so every window opened by this controller gets the same caption object.
            LangModel = PrepareLangModel();
        }
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public DialogResponse OpenWindow()
        {
            Form = Factory.CreateUpdateOnConnectForm();
            return OnOpen();
        }

        private DialogResponse OnOpen()
        {
            RegisterEvents();
            Form.SetLangModel(LangModel);
            return Form.ShowForm();
        }

        private void RegisterEvents()
        {
            Form.OnClose += Form_OnClose;
        }
        
        private void Form_OnClose(object sender, EventArgs e)
        {
            Form = null;
        }

        private UpdateOnConnectFormLangModel PrepareLangModel()
        {
            return new UpdateOnConnectFormLangModel
            {
                FormTitle = language.RL0132,
                Message = language.RL0133,
                BtnYes = language.RL0040,
                BtnNo = language.RL0041
            };
        }

    }

    public class UpdateOnConnectFormLangModel
    {
        public string FormTitle { get; set; }
        public string Message { get; set; }
        public string BtnYes { get; set; }
        public string BtnNo { get; set; }
    }
}
