/*
 * Supplies localized text for the ribbon's help menu entries, the unexpected-error message and the
 * message title. Each string is read from the language resource class on every call rather than
 * stored.
 */
namespace MiroRel.Controller.Ribbon
{
    public class RibbonHelpController
    {
        public string GetHelpLabel()
        {
            return Resources.Language.language.RL0138;
        }
        public string GetHelpUserGuideLabel()
        {
            return Resources.Language.language.RL0140;
        }
        public string GetHelpReleaseNotesLabel()
        {
            return Resources.Language.language.RL0139;
        }
        public string GetHelpAboutLabel()
        {
            return Resources.Language.language.RL0044;
        }

        public string GetUnexpectedErrorMsg()
        {
            return Resources.Language.language.RL0143;
        }

        public string GetMessageTitle()
        {
            return Resources.Language.language.RL0153;
        }
    }
}
