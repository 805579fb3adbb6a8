/*
 * Holds the localized texts of the options form, which the caller sets one property at a time. The
 * constructor creates WarningMessages empty, so entries can be added without a null check.
 */
using System.Collections.Generic;

namespace MiroRel.Controller.Forms
{

    public class OptionsFormLangModel
    {
        public string FormTitle { get; set; }
        public string BtnOK { get; set; }
        public string BtnCancel { get; set; }
        public string LblUpdateFormulas { get; set; }
        public string LblHint { get; set; }
        public string CboConfirm_Yes { get; set; }
        public string CboConfirm_No { get; set; }
        public string CboConfirm_Confirm { get; set; }
        public string LblResetWarnings { get; set; }
        public List<string> WarningMessages { get; set; }
        public string WarningMsgText { get; set; }
        public string WarningMsgTitle { get; set; }
        public OptionsFormLangModel() { WarningMessages = new List<string>(); }
    }
}
