/*
 * Shows a confirm dialog when the workbook contains report items and the stored preference still
 * asks for it. Confirming turns the preference off and writes it back, so the dialog is not shown
 * on later launches.
 */
using MiroRel.Controller.Forms;
using MiroRel.Logic.Core;
using MiroRel.Logic.IO;

namespace MiroRel.Controller.Ribbon
{
	public class FindReplaceWarningController
	{
		#region Properties

		private IConfirmDialog Form { get; set; }
		private IRLPreferencesWrapper Preferences { get; set; }
		private IReportWorkbook Workbook { get; set; }

		#endregion Properties

		#region Constructors

		public FindReplaceWarningController(IConfirmDialog form, IRLPreferencesWrapper preferences,
			IReportWorkbook workbook)
		{
			this.Form = form;
			this.Preferences = preferences;
			this.Workbook = workbook;
		}

		#endregion Constructors

		/// <summary>
		/// Launch the warning if it is enabled and the report has Find/Replace items.
		/// </summary>
		public void LaunchWarning()
		{
			string title = Resources.Language.language.RL0147;
			RLPreferences prefs = Preferences.Read();
			bool hasItems = Workbook.ContainsReportItems();

			ConfirmDialogModel model = new ConfirmDialogModel()
			{
				Title = title
			};

			// The order of these conditions matters: the dialog appears only when both earlier
			// checks pass, and the preference is cleared only when GetConfirmResponse returns
			// true, so a declined dialog leaves it set.
			if (hasItems && prefs.PromptFindReplaceWarning && Form.GetConfirmResponse(model))
			{
				prefs.PromptFindReplaceWarning = false;
				Preferences.Write(prefs);
			}
		}
	}
}
