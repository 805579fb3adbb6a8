/*
 * Supplies the undo command's texts from the language resources: its label, the
 * restore-last-insert message, and the warning caption and message for Excel edit mode.
 */
using MiroRel.Resources.Language;

namespace MiroRel.Controller.Ribbon
{
    public class RibbonUndoController
    {
        public string GetRestoreLastInsertMsg()
        {
            return language.RL0150;
        }

        public string GetUndoLabel()
        {
            return language.RL0149;
        }

        public string GetWarningWindowCaption()
        {
            return language.RL0037;
        }

        public string GetExcelInEditModeMessage()
        {
            return language.RL0191;
        }
    }
}
