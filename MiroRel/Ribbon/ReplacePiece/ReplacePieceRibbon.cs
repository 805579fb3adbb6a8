namespace MiroRel.Ribbon.ReplacePiece
{
    using System;
    using ExcelDna.Integration.CustomUI;
    using MiroRel.Controller.Forms;
    using MiroRel.Controller.Ribbon.ReplacePiece;
    using MiroRel.Controller.Forms.ReplacePiece;
    using static MiroRel.Logic.Core.ObmeVoApp;
    using MiroRel.UI.Forms;
    using MiroRel.UI.Forms.ReplacePiece;
    using MiroRel.Logic.UI.Forms.ReplacePiece;
    using MiroRel.Logic.Util;

    /// <summary>
    /// Ribbon callbacks for the replace piece button, and the relay of the close event to whoever
    /// listens on this ribbon.
    /// </summary>
    public class ReplacePieceRibbon
    {
        /// <summary>
        /// Raised when any replace piece session opened by DoAction closes; the sender is the inner
        /// controller.
        /// </summary>
        public EventHandler OnCloseReplacePiece;

        private RibbonReplacePieceController RibbonReplacePieceController;

        public ReplacePieceRibbon()
        {
            this.RibbonReplacePieceController = new RibbonReplacePieceController();
        }

        /// <summary>
        /// Launches the replace piece form
        /// </summary>
        public async void DoAction(IRibbonControl control)
        {
            // A fresh form, loading form, logic and controller are built on every click, so no
            // state carries over between launches.
            IReplacePieceForm ReplacePieceForm = new ReplacePieceForm();
            IReplacePieceLoadingForm ReplacePieceLoadingForm = new ReplacePieceLoadingForm();
            IPolyMessageBox messageBox = new PolyMessageBox();
            // The logic and the controller are both bound to the workbook active at click time.
            IReplacePieceLogic logic = new ReplacePieceLogic(App.ActiveWorkbook);

            var ReplacePieceController = new ReplacePieceController(ReplacePieceForm, ReplacePieceLoadingForm, messageBox, logic, App.ActiveWorkbook);
            // This subscription lives as long as the controller; each click adds a new controller
            // and a new handler.
            ReplacePieceController.OnCloseReplacePiece += this.ReplacePieceController_OnCloseReplacePiece;

            // async void is required by the ribbon callback signature, so an exception after the
            // await cannot be caught by the caller.
            await new ExcelTask().Run(() => ReplacePieceController.LaunchForm());
        }

        private void ReplacePieceController_OnCloseReplacePiece(object sender, EventArgs e)
        {
            this.OnCloseReplacePiece?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns the text displayed in the replace piece button of the ribbon
        /// </summary>
        /// <param name="control">The RibbonControl</param>
        /// <returns></returns>
        public string GetLabel(IRibbonControl control)
        {
            return this.RibbonReplacePieceController.GetReplacePieceLabel();
        }

        /// <summary>
        /// Returns the text displayed by the screen tip of the replace piece button in the ribbon
        /// </summary>
        /// <param name="control">The RibbonControl</param>
        /// <returns></returns>
        public string GetScreenTip(IRibbonControl control)
        {
            return this.RibbonReplacePieceController.GetReplacePieceScreenTip();
        }
    }
}
