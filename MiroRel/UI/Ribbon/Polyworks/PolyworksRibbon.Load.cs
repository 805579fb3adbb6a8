using ExcelDna.Integration.CustomUI;
using MiroRel.Controller.Ribbon;
using MiroRel.Logic.Core;
using MiroRel.UI.TaskPane;

namespace MiroRel.UI.Ribbon.Polyworks
{
    public partial class PolyworksRibbon
    {
        private PolyworksTaskPanelManager _panel = null;

        private RibbonMultiPieceController MultiPieceController { get; set; }

        /// <summary>
        /// The ribbon's onLoad callback: keeps the ribbon so the buttons can be refreshed, and
        /// refreshes them whenever a workbook is activated or closed.
        /// </summary>
        public void OnLoad(IRibbonUI ribbonUI)
        {
            _ribbon = ribbonUI;

            ObmeVoApp.Imp.OnWorkbookActivate += OnActivateWorkbook;
            ObmeVoApp.Imp.OnWorkbookBeforeClose += OnWorkbookBeforeClose;
        }
    }
}
