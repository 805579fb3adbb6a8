namespace MiroRel.UI.Ribbon
{
    using System;
    using ExcelDna.Integration;
    using ExcelDna.Integration.Extensibility;
    using System.Runtime.InteropServices;
    using MiroRel.Logic.Core;
    using static MiroRel.Logic.Core.ObmeVoApp;
    using MiroRel.UI.Forms;
    using MiroRel.Util;
    using MiroRel.Resources.Language;

    /// <summary>
    /// COM-visible so that Excel-DNA can register it as a COM add-in and receive the connection
    /// events below.
    /// </summary>
    [ComVisible(true)]

    public class MyCom : ExcelComAddIn
    {
        /// <summary>
        /// Held only to be released on disconnection; it is set in StartPlugin.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application MyExcelApp = null;

        /// <summary>
        /// An event fired when one or more add-ins are added or removed from the Excel session. This event is fired for all add-ins, 
        /// regardless of whether or not they are automated. This event is not fired for XLL and XLA addins
        /// </summary>
        /// <param name="custom"></param>
        public override void OnAddInsUpdate(ref Array custom)
        {
        }

        /// <summary>
        ///  An event fired when Excel is shutting down, just before closing. If your add-in is performing mission critical tasks, which could be corrupted by shutdown, this is the time to terminate said operations. Use this event with great discretion, since its use disables many common Excel interface conveniences, such as the Macro dialog and the "Reset toolbar" option. Unless your add-in operation would be corrupted by the presence of those dialogs, use OnDisconnection instead.
        /// </summary>
        /// <param name="custom"></param>
        public override void OnBeginShutdown(ref Array custom)
        {
        }

        /// <summary>
        /// An event fired when your add-in is either manually or automatically added to the Excel session. At the time this event is fired, your add-in has just been added to the Excel session. Next thing, Excel raises the OnConnection event. This event happens before the addInInst parameter is set, which means that you will not find the addInInst object on any Connection Mode. 
        /// </summary>
        /// <param name="Application"></param>
        /// <param name="ConnectMode"></param>
        /// <param name="AddInInst"></param>
        /// <param name="custom"></param>
        public override void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
            this.StartPlugin();
        }

        /// <summary>
        /// An event fired when your add-in is either manually or automatically removed from the Excel session. This event is issued right before the Excel session calls IDTExtensibility2::OnDisconnection, which will release all external references to your add-in.
        /// </summary>
        /// <param name="RemoveMode"></param>
        /// <param name="custom"></param>
        public override void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            this.FinishPlugin();
        }

        /// <summary>
        /// An event fired when your add-in is added to the Excel session, and right after the OnConnection event has been raised by Excel. At the time this event is raised, Excel already has set the addInInst object, which makes it easy to obtain the Excel interfaces in your add-in by using the void OnConnection(...). If your add-in is loaded automatically on startup, this event may occur before the main Excel window is fully initiated and its interface may not be accessible.
        /// </summary>
        /// <param name="custom"></param>
        public override void OnStartupComplete(ref Array custom)
        {
        }

        /// <summary>
        /// Start our PolyWorks Plugin
        /// </summary>
        private void StartPlugin()
        {
            // The Excel-DNA application object is cast to the interop type that AppFactory needs.
            this.MyExcelApp = (Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application;
            ObmeVoApp.Start(new AppFactory(this.MyExcelApp));
        }

        /// <summary>
        /// Close our plugin
        /// </summary>
        private void FinishPlugin()
        {
            // The app is finished before the COM reference is released, so its shutdown can still
            // reach Excel.
            ObmeVoApp.Finish();
            this.ReleaseDNAObjects();
        }

        /// <summary>
        /// Release objects created by ExcelDNA
        /// </summary>
        private void ReleaseDNAObjects()
        {
            // Returns early when the plugin never started or was already released, so a second
            // call does nothing.
            if (this.MyExcelApp == null)
            {
                return;
            }

            // Drops every runtime callable wrapper reference at once so Excel is not held open by
            // this add-in.
            Marshal.FinalReleaseComObject(this.MyExcelApp);
            this.MyExcelApp = null;

            // For some reason we need to make two calls in order to release all the objects.
            GC.WaitForPendingFinalizers();
            // Collect after finalizers so wrappers freed by them are reclaimed; the second round
            // catches objects those finalizers released.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }

    /// <summary>
    /// Main entry point for the application.
    /// </summary>
    public class PWAddin : IExcelAddIn
    {
        private ExcelComAddIn com_addin;

        /// <summary>
        /// Called by Excel-DNA when the add-in loads; loading the COM add-in here is what triggers
        /// OnConnection and StartPlugin.
        /// </summary>
        public void AutoOpen()
        {
            this.com_addin = new MyCom();

            try
            {
                ExcelComAddInHelper.LoadComAddIn(this.com_addin);
            }
            catch (Exception e)
            {
                // A failed load is logged and shown to the user instead of being thrown, so Excel
                // keeps running without the plugin.
                Log.LogEntry(e);
                new PolyMessageBox().Show(language.RL0267, language.RL0032);
            }
        }

        public void AutoClose()
        {
        }
    }
}
