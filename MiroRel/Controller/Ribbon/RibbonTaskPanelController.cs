/*
 * Supplies the task panel texts from the language resources: the hide and show labels and the
 * panel title.
 */
using MiroRel.Resources.Language;

namespace MiroRel.Controller.Ribbon
{
    public class RibbonTaskPanelController
    {
        public string GetHideLabel()
        {
            return language.RL0002;
        }
        public string GetShowLabel()
        {
            return language.RL0001;
        }
        public string GetTaskPanelTitle()
        {
            return language.RL0018;
        }
    }
}
