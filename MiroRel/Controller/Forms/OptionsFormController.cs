/*
 * Connects an options dialog to the session preferences for updating on connect and for warnings.
 * The constructor loads the current preferences into the form and subscribes to its continue
 * event. On continue, the form's values are written to the session preferences, saved, and the
 * form is closed. If that fails, a warning is shown, the values read at construction are put back,
 * and the error is logged.
 */
using MiroRel.Logic.IO;
using MiroRel.Resources.Language;
using MiroRel.Util;
using System;
using System.Collections.Generic;

namespace MiroRel.Controller.Forms {

	public class OptionsFormController {

		private IOptionsForm Form { get; set; }

		/// <summary>
		/// These two properties hold the preferences as read in Init, so they can be restored if
		/// saving fails.
		/// </summary>
		public UpdateOnConnectOption AutomaticUpdate { private get; set; }
		public ConfirmType ResetWarnings {private get; set; }

		public OptionsFormController(IOptionsForm form) {
			Init(form);
		}

		public bool LaunchForm() {
			OptionsFormLangModel langModel = PrepareLangModel();

			Form.SetLangModel(langModel);
			Form.ShowForm();

			// Always returns false, whatever the form does.
			return false;
		}

		private void Init(IOptionsForm form) {

			this.Form = form;

			this.AutomaticUpdate = SessionManager.Preferences.UpdateOnconnect;
			Form.OnLoadCheckedState(AutomaticUpdate);

			this.ResetWarnings = SessionManager.Preferences.InsertWarning;
			Form.OnLoadResetWarningsState(ResetWarnings);

			Form.OnContinue += Form_OnContinue;
		}

		private void Form_OnContinue(object sender, EventArgs e) {
			try { Continue(); } catch (Exception ex) {
				Form.ShowWarningMessage();

				// Restores the values read in Init, so a failed save does not leave partly applied
				// preferences in the session.
				SessionManager.Preferences.UpdateOnconnect = AutomaticUpdate;
				SessionManager.Preferences.InsertWarning = ResetWarnings;

				Log.LogEntry("Error OnSavePreference OptionsForm", ex);
			}
		}

		private void Continue() {

			SessionManager.Preferences.UpdateOnconnect = Form.AutomaticUpdate;
			SessionManager.Preferences.InsertWarning = Form.ResetWarnings;

			// Save for future sessions 
			RLPreferencesHelper.SaveAllPreferences(0);

			Form.CloseForm();
		}

		private OptionsFormLangModel PrepareLangModel() {

			List<string> WarningMessages = new List<string>();
			WarningMessages.Add(language.RL0144);

			OptionsFormLangModel langModel = new OptionsFormLangModel() {
				FormTitle = language.RL0127,
				BtnOK = language.RL0016,
				BtnCancel = language.RL0011,
				LblUpdateFormulas = language.RL0128,
				LblHint = language.RL0129,

				CboConfirm_Yes = language.RL0040,
				CboConfirm_No = language.RL0041,
				CboConfirm_Confirm = language.RL0132,

				LblResetWarnings = language.RL0190,

				WarningMessages = WarningMessages,
				WarningMsgText = language.RL0134,
				WarningMsgTitle = language.RL0153
			};

			return langModel;
		}
	}
}
