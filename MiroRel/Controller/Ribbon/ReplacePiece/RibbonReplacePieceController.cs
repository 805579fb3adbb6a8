/*
 * Supplies the replace-piece ribbon button's label and screen tip as strings from the language
 * resources.
 */
using MiroRel.Resources.Language;

namespace MiroRel.Controller.Ribbon.ReplacePiece
{
    public class RibbonReplacePieceController
    {
        public string GetReplacePieceLabel()
        {
            return language.RL0193;
        }

        public string GetReplacePieceScreenTip()
        {
            return language.RL0201;
        }
    }
}
