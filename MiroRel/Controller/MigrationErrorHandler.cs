/*
 * Asks the user how to continue after a migration error, through an injected migration dialog. The
 * constructor stores the dialog and then loads the localized strings, so the dialog already has a
 * language model before any question. AskUser sets a fresh error title and message on the dialog
 * each time, then picks a case by exception type: a ControlNotFound error only shows a notice,
 * while any other error offers an OK button. The result is Cancel unless the user confirms the
 * second kind of dialog.
 */
using System;
using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using MiroRel.Polyworks;
using MiroRel.Util;
namespace MiroRel.Controller
{

    public class MigrationErrorHandler : IMigrationErrorHandler
    {
        string DialogMsgErrorControlNotFound { get; set; }
        string DialogMsgErrorCase { get; set; }
        public string DialogOkButtonMsg { get; set; }
        IMigrationDialog Dialog { get; set; }
        
        public MigrationErrorHandler(IMigrationDialog dialog)
        {
            Dialog = dialog;
            // SetStrings calls Dialog.SetLangModel, so it must run after Dialog is assigned on the
            // line above.
            SetStrings();
        }
        private void SetStrings()
        {
            Dialog.SetLangModel(PrepareDialogLangModel());
            DialogMsgErrorControlNotFound = Resources.Language.language.RL0208;
            DialogMsgErrorCase = Resources.Language.language.RL0104;
            DialogOkButtonMsg = Resources.Language.language.RL0209;
        }
        /// <summary>
        /// Asks the user for more information in case of an error and returns the response.
        /// </summary>
        /// <param name="error">exception</param>
        /// <returns>user response enum</returns>
        public MigrationErrorUserResponse AskUser(Exception error)
        {
            // Uses the localized general error text as the continue-anyway message.
            return AskUser(error, DialogMsgErrorCase);
        }
        /// <summary>
        /// shows a dialog to show different error cases specified in parameter.
        /// </summary>
        public MigrationErrorUserResponse AskUser(Exception error, string continueAnyWayErrorMsg)
        {
            // Cancel is the default and is changed only by an OK or YES answer in the else branch.
            MigrationErrorUserResponse response = MigrationErrorUserResponse.Cancel;

            if (error is ControlNotFound)
            {
                // A missing control gives the user no choice, so this branch always returns
                // Cancel.
                Dialog.SetLangModel(PrepareDialogLangModelForError());
                Dialog.ShowDialog(DialogMsgErrorControlNotFound);
            }
            else
            {
                Dialog.SetLangModel(PrepareDialogLangModelForError());
                DialogResponse result = Dialog.ShowDialogResponse(continueAnyWayErrorMsg, DialogOkButtonMsg);
                // Any other answer, such as NO or Cancel, leaves the response at Cancel.
                if (result == DialogResponse.OK || result == DialogResponse.YES)
                {
                    response = MigrationErrorUserResponse.ContinueAnyWay;
                }
            }

            return response;
        }

        /// <summary>
        /// Builds a new model on each call, so every error dialog gets its own instance with the
        /// error title and default message.
        /// </summary>
        private MigrationDialogLangModel PrepareDialogLangModelForError()
        {
            MigrationDialogLangModel m = new MigrationDialogLangModel();
            m.FormTitle = Resources.Language.language.RL0153;
            m.DefaultMessage = Resources.Language.language.RL0094;
            return m;
        }

        /// <summary>
        /// Used once, from SetStrings, to give the dialog its first model with the same title and
        /// message.
        /// </summary>
        private MigrationDialogLangModel PrepareDialogLangModel()
        {
            MigrationDialogLangModel m = new MigrationDialogLangModel();
            m.FormTitle = Resources.Language.language.RL0153;
            m.DefaultMessage = Resources.Language.language.RL0094;
            return m;
        }

    }
}
