/*
 * Supplies the options button label from the language resources.
 */
using MiroRel.Resources.Language;

namespace MiroRel.Controller.Ribbon
{
    public class RibbonOptionsController
    {
        public string GetOptionsLabel()
        {
            return language.RL0131;
        }
    }
}
