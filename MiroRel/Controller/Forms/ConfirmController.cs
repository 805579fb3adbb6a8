/*
 * Shows a confirmation dialog before inserting, at most until the user accepts it.
 * ConfirmController builds one ConfirmDialogModel with its own title and a visible check box.
 * NotifyInsertionWarning passes that model to the view only while the session's InsertWarning
 * preference is True. ConfirmDialogModel carries the dialog texts and options, with defaults set
 * in its constructor.
 */
using MiroRel.Logic.IO;
using MiroRel.Util;
using System.Diagnostics.CodeAnalysis;

namespace MiroRel.Controller.Forms
{
    public class ConfirmController : IConfirmController
    {
        private ConfirmDialogModel Model { get; set; }
        /// <summary>
        /// View factory
        /// </summary>
        private IConfirmDialog Form { get; set; }

        public ConfirmController(IConfirmDialog form)
        {
            Form = form;

            Init();
        }

        private void Init()
        {
            // Only Title and ShowCheck differ from the defaults; the caption, the check-box and
            // button texts and the OK-only button set all come from the ConfirmDialogModel
            // constructor.
            Model = new ConfirmDialogModel()
            {
                Title = Resources.Language.language.RL0144,
                ShowCheck = true
            };
        }

        /// <summary>
        /// Only a true answer from the dialog changes the preference, and it goes to
        /// False for the session preferences; after that this call shows nothing.
        /// </summary>
        public void NotifyInsertionWarning()
        {
            if (SessionManager.Preferences.InsertWarning == ConfirmType.True)
            {
                if (Form.GetConfirmResponse(Model))
                {
                    SessionManager.Preferences.InsertWarning = ConfirmType.False;
                }
            }
        }

    }

    [ExcludeFromCodeCoverage]
    public class ConfirmDialogModel
    {
        public string Caption { get; set; }
        public string Title { get; set; }
        public string CheckTitle { get; set; }
        public string CancelBtnText { get; set; }
        public string OkBtnText { get; set; }
        public bool ShowIcon { get; set; }
        public bool ShowCheck { get; set; }
        public string NoBtnText { get; set; }
        public string YesBtnText { get; set; }
        public PolyMessageBoxButtons Buttons { get; set; }
        public bool TopMost { get; set; }
        /// <summary>
        /// Defaults are localized caption, check-box and button texts, OK-only buttons, no icon, no
        /// check box and not top-most; callers override what they need after construction, as Init
        /// does.
        /// </summary>
        public ConfirmDialogModel()
        {
            Caption = Resources.Language.language.RL0153;
            CheckTitle = Resources.Language.language.RL0145;
            CancelBtnText = Resources.Language.language.RL0011;
            OkBtnText = Resources.Language.language.RL0016;
            ShowIcon = false;
            ShowCheck = false;

            YesBtnText = Resources.Language.language.RL0040;
            NoBtnText = Resources.Language.language.RL0041;
            Buttons = PolyMessageBoxButtons.OK;
            TopMost = false;
        }
    }
}
