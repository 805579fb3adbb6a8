/*
 * Backs the add-in's Excel ribbon tab: Office loads the XML that GetCustomUI returns, then calls
 * the public methods here by name to get labels, images, enabled and pressed states, and to run
 * button actions. Most label and action work is handed to per-area controllers. This class keeps
 * the ribbon handle, the task pane and a per-workbook RibbonWorkbook state that the enabled
 * callbacks read. An action that opens a form sets DisableOpenForms and attaches a close handler;
 * that handler clears the flag and invalidates controls so Office asks for their state again.
 * Icons are chosen by control tag and screen DPI.
 */
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using Microsoft.Office.Interop.Excel;
using PWInspector.Common.Util;
using MiroRel.Controller;
using MiroRel.Controller.Forms;
using MiroRel.Controller.Ribbon;
using MiroRel.Controller.Util;
using MiroRel.Logic.Core;
using MiroRel.Logic.IO;
using MiroRel.Logic.UI.Ribbon;
using MiroRel.Ribbon.Polyworks;
using MiroRel.Ribbon.ReplacePiece;
using MiroRel.UI.Forms;
using MiroRel.UI.TaskPane;
using MiroRel.Util;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Log = MiroRel.Util.Log;

namespace MiroRel.UI.Ribbon.Polyworks
{
    [ComVisibleAttribute(true)]
    public partial class PolyworksRibbon : ExcelRibbon, IPolyworksRibbon
    {
        /// <summary>
        /// Ribbon handle used by Invalidate and InvalidateControl. Until it is assigned, every
        /// refresh call here throws, and that exception is caught and logged instead of reaching
        /// Office.
        /// </summary>
        private IRibbonUI _ribbon = null;
        /// <summary>
        /// Holds the most recently constructed ribbon so that Instance() can return it to code that
        /// has no reference to this object.
        /// </summary>
        private static PolyworksRibbon _MyRibbon;

        private RibbonUpdateController UpdateController { get; set; }
        private RibbonUndoController UndoController { get; set; }
        private RibbonHelpController HelpController { get; set; }
        private RibbonTaskPanelController TaskPanelController { get; set; }
        private RibbonOptionsController OptionsController { get; set; }
        /// <summary>
        /// Set to true while a multi-piece or replace-piece form is open. IsEnabledAllowed then
        /// reports false, which greys out every control that checks it until a close handler resets
        /// the flag.
        /// </summary>
        private bool DisableOpenForms { get; set; }

        /// <summary>
        /// Shared save helper. It is passed to SaveAsFirst before a multi-piece workbook report is
        /// opened.
        /// </summary>
        private ExcelSaveUtil ExcelUtil { get; set; }
        private IFileService FileService { get; set; }
        private IPolyMessageBox MessageBox { get; set; }

        private ReplacePieceRibbon ReplacePieceRibbon { get; set; }

        /// <summary>
        /// Button state is stored on the active report workbook, so switching workbooks switches
        /// which enabled flags the callbacks read. With no active workbook a new RibbonWorkbook is
        /// returned each time, so a value written through this property in that case is not kept.
        /// </summary>
        public RibbonWorkbook State
        {
            get
            {
                if (ObmeVoApp.App.ActiveWorkbook != null)
                {
                    return ObmeVoApp.App.ActiveWorkbook.RibbonState;
                }
                else
                {
                    return new RibbonWorkbook();
                }
            }
        }

        /// <summary>
        /// Wires each controller to the factories it needs and records this object for Instance().
        /// The update and multi-piece controllers receive the local PolyMessageBox, while
        /// this.MessageBox is a separate instance used by the help, undo and PDF paths.
        /// </summary>
        public PolyworksRibbon()
        {
            ControllersFactory ControllersFactory = new ControllersFactory();
            ViewFactory ViewFactory = new ViewFactory();
            PolyMessageBox MessageBox = new PolyMessageBox();

            UpdateController = new RibbonUpdateController(ControllersFactory, MessageBox);
            UndoController = new RibbonUndoController();
            HelpController = new RibbonHelpController();
            MultiPieceController = new RibbonMultiPieceController(ControllersFactory, MessageBox);
            TaskPanelController = new RibbonTaskPanelController();
            OptionsController = new RibbonOptionsController();

            ReplacePieceRibbon = new ReplacePieceRibbon();

            _MyRibbon = this;
            ExcelUtil = new ExcelSaveUtil(ViewFactory.CreateCustomDialog());
            FileService = new FileService();
            this.MessageBox = new PolyMessageBox();
        }

        /// <summary>
        /// Returns the same embedded ribbon XML whatever RibbonID Office passes. The callback names
        /// in that XML must match public method names in this class.
        /// </summary>
        public override string GetCustomUI(string RibbonID)
        {
            return Properties.Resources.PolyworksRibbon;
        }

        /// <summary>
        /// Gets the image to use for the specified control, as set on the Action event of the allocated ribbon button
        /// </summary>
        /// <param name="control">Contains the Id attribute of the ribbon button</param>
        public Bitmap GetImage(IRibbonControl control)
        {
            // The effective DPI is the larger of the two axes. A screen reporting 120 by 96 is
            // treated as 120, which picks the 125% icon sizes.
            float dpi;
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                float dpix = graphics.DpiX;
                float dpiy = graphics.DpiY;
                dpi = dpix == dpiy || dpix > dpiy ? dpix : dpiy; // We just needed the dpi with bigger results
            }

            // The control's tag chooses the icon family. The dynamic menus built below tag every
            // item 'normal', so menu items always go through GetSmallIconBitmap. A control with
            // any other tag, or with none, gets null.
            switch (control.Tag)
            {
                case "normal":
                    {
                        // in cases when the control width is more than 16 pixels
                        return GetSmallIconBitmap(control.Id, dpi);
                    }
                case "large":
                    {
                        // in cases when the control width is 32 pixels or more
                        return GetLargeIconBitmap(control.Id, dpi);
                    }
            }

            return null;
        }

        /// <summary>
        /// Maps a button id and DPI to a small icon. The sizes step 16, 20, 24 and 32 pixels at 96,
        /// 120 and 144 DPI and above. For example, at 144 DPI "UndoBtn" gets undo24, and at 168 DPI
        /// it gets undo32. Ids that are not listed return null.
        /// </summary>
        private Bitmap GetSmallIconBitmap(string buttonId, float dpi)
        {
            switch (buttonId)
            {
                case "ShowButton":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.showreportitems_1_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.showreportitems_1_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.showreportitems_1_24x24);
                    return new Bitmap(Properties.Resources.showreportitems_1_32x32);

                case "UpdateDynamicMenu":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.update_4_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.update_4_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.update_4_24x24);
                    return new Bitmap(Properties.Resources.update_4_32x32);

                case "BtnOptions":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.Options16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.Options20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.Options24);
                    return new Bitmap(Properties.Resources.Options32);

                case "HelpDynamicMenu":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.Help_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.Help_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.Help_24x24);
                    return new Bitmap(Properties.Resources.Help32x32);

                case "MultiPiecesReportDynamicMenu":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.NewPiece_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.NewPiece_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.NewPiece_24x24);
                    return new Bitmap(Properties.Resources.NewPiece_32x32);

                // The update and multi-piece items for workbook, sheet and cells reuse the same
                // image resources, so changing one resource changes both menus.
                case "updateWorkbook":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addworkbook_3_16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addworkbook_3_20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addworkbook_3_24);
                    return new Bitmap(Properties.Resources.addworkbook_3_32);

                case "updateSheet":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addsheet_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addsheet_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addsheet_24x24);
                    return new Bitmap(Properties.Resources.addsheet_32x32);

                case "updateCells":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addcells_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addcells_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addcells_24x24);
                    return new Bitmap(Properties.Resources.addcells_32x32);

                case "updateSnapshot":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.report_snapshot_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.report_snapshot_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.report_snapshot_24x24);
                    return new Bitmap(Properties.Resources.report_snapshot_32x32);

                case "multiWorkbook":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addworkbook_3_16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addworkbook_3_20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addworkbook_3_24);
                    return new Bitmap(Properties.Resources.addworkbook_3_32);

                case "multiSheet":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addsheet_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addsheet_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addsheet_24x24);
                    return new Bitmap(Properties.Resources.addsheet_32x32);

                case "multiAcrossSheets":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.AddCellsAcrossSheets_16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.AddCellsAcrossSheets_20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.AddCellsAcrossSheets_24);
                    return new Bitmap(Properties.Resources.AddCellsAcrossSheets_32);

                case "multiCustom":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addcells_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addcells_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addcells_24x24);
                    return new Bitmap(Properties.Resources.addcells_32x32);

                case "UndoBtn":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.undo16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.undo20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.undo24);
                    return new Bitmap(Properties.Resources.undo32);


                case "ReplacePieceBtn":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.ReplacePiece_16x16);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.ReplacePiece_20x20);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.ReplacePiece_24x24);
                    return new Bitmap(Properties.Resources.ReplacePiece_32x32);
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetSmallIconBitmap, but each size is doubled: 32, 40, 48 or 64 pixels. At
        /// 96 DPI a large "ShowButton" uses the 32x32 image that small icons reach only above 144
        /// DPI. Ids that are not listed here, "multiAcrossSheets" among them, return null.
        /// </summary>
        private Bitmap GetLargeIconBitmap(string buttonId, float dpi)
        {
            switch (buttonId)
            {
                case "ShowButton":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.showreportitems_1_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.showreportitems_1_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.showreportitems_1_48x48);
                    return new Bitmap(Properties.Resources.showreportitems_1_64x64);

                case "UpdateDynamicMenu":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.update_4_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.update_4_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.update_4_48x48);
                    return new Bitmap(Properties.Resources.update_4_64x64);

                case "BtnOptions":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.Options32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.Options40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.Options48);
                    return new Bitmap(Properties.Resources.Options64);

                case "HelpDynamicMenu":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.Help32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.Help_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.Help_48x48);
                    return new Bitmap(Properties.Resources.Help_64x64);

                case "MultiPiecesReportDynamicMenu":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.NewPiece_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.NewPiece_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.NewPiece_48x48);
                    return new Bitmap(Properties.Resources.NewPiece_64x64);

                case "updateWorkbook":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addworkbook_3_32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addworkbook_3_40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addworkbook_3_48);
                    return new Bitmap(Properties.Resources.addworkbook_3_64);

                case "updateSheet":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addsheet_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addsheet_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addsheet_48x48);
                    return new Bitmap(Properties.Resources.addsheet_64x64);

                case "updateCells":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addcells_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addcells_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addcells_48x48);
                    return new Bitmap(Properties.Resources.addcells_64x64);

                case "updateSnapshot":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.report_snapshot_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.report_snapshot_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.report_snapshot_48x48);
                    return new Bitmap(Properties.Resources.report_snapshot_64x64);

                case "multiWorkbook":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addworkbook_3_32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addworkbook_3_40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addworkbook_3_48);
                    return new Bitmap(Properties.Resources.addworkbook_3_64);

                case "multiSheet":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addsheet_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addsheet_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addsheet_48x48);
                    return new Bitmap(Properties.Resources.addsheet_64x64);

                case "multiCustom":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.addcells_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.addcells_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.addcells_48x48);
                    return new Bitmap(Properties.Resources.addcells_64x64);

                case "UndoBtn":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.undo32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.undo40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.undo48);
                    return new Bitmap(Properties.Resources.undo64);


                case "ReplacePieceBtn":
                    if (dpi <= 96)
                        return new Bitmap(Properties.Resources.ReplacePiece_32x32);
                    if (dpi <= 120)
                        return new Bitmap(Properties.Resources.ReplacePiece_40x40);
                    if (dpi <= 144)
                        return new Bitmap(Properties.Resources.ReplacePiece_48x48);
                    return new Bitmap(Properties.Resources.ReplacePiece_64x64);
            }

            return null;
        }

        #region Show Task Panel Button

        /// <summary>
        /// Reads visibility without creating the pane, so it returns false before the pane has ever
        /// been opened.
        /// </summary>
        public bool IsTaskPanelVisible()
        {
            return _panel != null && _panel.Visible;
        }

        public bool IsTaskPanelVisible(IRibbonControl control)
        {
            return IsTaskPanelVisible();
        }

        /// <summary>
        /// Goes through GetTaskPanel, so asking for the label is enough to create the pane manager
        /// the first time.
        /// </summary>
        public string GetToggleLabel(IRibbonControl control)
        {
            if (GetTaskPanel().Visible)
            {
                return TaskPanelController.GetHideLabel();
            }
            else
            {
                return TaskPanelController.GetShowLabel();
            }
        }

        /// <summary>
        /// Reports true only when Excel has at least one open workbook. Any exception while reading
        /// the Excel object, for example during startup or shutdown, counts as "no workbooks", and
        /// the method returns false.
        /// </summary>
        public bool GetStartupStatus(IRibbonControl control)
        {
            try
            {
                var xlApp = (Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application;
                if (xlApp.Workbooks.Count > 0)
                    return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Invalidates the whole ribbon so that every get callback runs again against the newly
        /// active workbook's State.
        /// </summary>
        public void OnActivateWorkbook(object obj, IReportWorkbook book)
        {
            try
            {
                _ribbon.Invalidate();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Forces a full re-query before the workbook closes, so the enabled states are rebuilt
        /// from whichever workbook becomes active next.
        /// </summary>
        public void OnWorkbookBeforeClose(object obj, IReportWorkbook book)
        {
            try
            {
                _ribbon.Invalidate();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// The pressed value from Office is not read. The pane is toggled from its real visibility,
        /// and the toggle button is then refreshed so that GetPressedShowButton reports the new
        /// state.
        /// </summary>
        public void OpenTaskPanel(IRibbonControl control, bool pressed)
        {
            PolyworksTaskPanelManager polyWorksPanel = GetTaskPanel();
            ToggleTaskPane();
            RefreshRibbonButton("ShowButton");
        }

        public bool GetPressedShowButton(IRibbonControl control)
        {
            PolyworksTaskPanelManager polyWorksPanel = GetTaskPanel();
            return polyWorksPanel.Visible;
        }

        /// <summary>
        /// The pane controller is started only if it is not already connected, so hiding and
        /// showing the pane again does not restart an existing connection.
        /// </summary>
        public void ToggleTaskPane()
        {
            PolyworksTaskPanelManager panel = GetTaskPanel();

            if (panel.Visible)
            {
                panel.Hide();
            }
            else
            {
                panel.Show();
                if (!panel.PaneController.Connected)
                {
                    panel.PaneController.Start();
                }
            }
        }

        /// <summary>
        /// Raised when the user closes the pane itself, for example with its close box. Refreshing
        /// the toggle keeps the button's pressed state in step with a pane that is now hidden.
        /// </summary>
        private void Panel_Closed(object sender, CustomTaskPane e)
        {
            if (_ribbon != null)
            {
                RefreshRibbonButton("ShowButton");
            }
                
        }

        /// <summary>
        /// Creates the pane manager on first use and reuses it afterwards. Because creation happens
        /// once, the Closed handler is attached once. The manager gets its own ExcelSaveUtil and
        /// dialog, separate from ExcelUtil.
        /// </summary>
        public PolyworksTaskPanelManager GetTaskPanel()
        {
            if (_panel == null)
            {
                var xlApp = (Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application;
                _panel = new PolyworksTaskPanelManager(xlApp, TaskPanelController.GetTaskPanelTitle(), new ExcelSaveUtil(new ViewFactory().CreateCustomDialog()), new TaskPaneFactory(this));

                _panel.Closed += Panel_Closed;
            }

            return _panel;
        }

        public static PolyworksRibbon Instance()
        {
            return _MyRibbon;
        }

        #endregion

        #region Update Dynamic Menu Button

        public string GetUpdateLabel(IRibbonControl control)
        {
            return UpdateController.GetUpdateLabel();
        }

        /// <summary>
        /// The update menu has no stored flag of its own: it is enabled whenever a workbook is open
        /// and no tracked form is open.
        /// </summary>
        public bool GetEnabledUpdateButton(IRibbonControl control)
        {
            if (!IsEnabledAllowed(control))
                return false;

            return true;
        }

        //
        // Button return blank in parameters, and it is necessary to set the showLabel with true in root menu tag
        //
        public string OnGetContentUpdate(IRibbonControl control)
        {
            // Office calls this to fill the dynamic menu. Each getLabel and onAction name must
            // exactly match a public method here, and tag='normal' sends the icons through the
            // small-icon table. Renaming one of these methods without editing this string leaves
            // the menu item with no handler.
            return
            "\r\n" +
                            "<menu xmlns='http://schemas.microsoft.com/office/2006/01/customui' itemSize='normal'>" +
                                "<button id='updateWorkbook' getLabel='GetUpdateWorkbookLabel' onAction='OnUpdateWorkbookButton' getImage='GetImage' tag='normal' />" +
                                "<button id='updateSheet' getLabel='GetUpdateSheetLabel' onAction='OnUpdateSheetButton' getImage='GetImage' tag='normal' />" +
                                "<button id='updateCells' getLabel='GetUpdateCellsLabel' onAction='OnUpdateCellsButton' getImage='GetImage' tag='normal' />" +
                                "<button id='updateSnapshot' getLabel='GetUpdateSnapshotLabel' onAction='OnUpdateSnapshotButton' getImage='GetImage' tag='normal' />" +
                            "</menu>";
        }

        public string GetUpdateWorkbookLabel(IRibbonControl control)
        {
            return UpdateController.GetUpdateWorkbookLabel();
        }

        public string GetUpdateSheetLabel(IRibbonControl control)
        {
            return UpdateController.GetUpdateSheetLabel();
        }

        public string GetUpdateCellsLabel(IRibbonControl control)
        {
            return UpdateController.GetUpdateCellsLabel();
        }

        public string GetUpdateSnapshotLabel(IRibbonControl control)
        {
            return UpdateController.GetUpdateSnapshotLabel();
        }

        /// <summary>
        /// Ribbon actions must return void, so these handlers are async void. Edit mode is passed
        /// as a delegate so the controller decides when to check it instead of receiving a value
        /// fixed at the click.
        /// </summary>
        public async void OnUpdateWorkbookButton(IRibbonControl control)
        {
            await UpdateController.UpdateWorkbookAsync(() => { return IsInEditmode(); });
        }

        public async void OnUpdateSheetButton(IRibbonControl control)
        {
            await UpdateController.UpdateCurrentSheetAsync(() => { return IsInEditmode(); });
        }

        public async void OnUpdateCellsButton(IRibbonControl control)
        {
            await UpdateController.UpdateSelectedCellsAsync(() => { return IsInEditmode(); });
        }

        public async void OnUpdateSnapshotButton(IRibbonControl control)
        {
            await UpdateController.UpdateSelectedSnapshotsAsync(() => { return IsInEditmode(); });
        }

        #endregion

        #region MultiPieces Report Dynamic Menu Button

        public string GetLabelMultiPieceReport(IRibbonControl control)
        {
            return MultiPieceController.GetLabelMultiPieceReport();
        }

        /// <summary>
        /// Enabled only when the general gate passes and the active workbook's stored flag is set.
        /// </summary>
        public bool GetEnabledMultiPieceReport(IRibbonControl control)
        {
            if (!IsEnabledAllowed(control))
                return false;

            return State.MultiPieceReportButtonEnabled;
        }

        /// <summary>
        /// Writes the flag into the active workbook's state, then invalidates just the multi-piece
        /// menu so Office reads the new value.
        /// </summary>
        public void EnableMultiPiecesReportButton()
        {
            State.MultiPieceReportButtonEnabled = true;
            RefreshRibbonButton("MultiPiecesReportDynamicMenu");
        }

        public void DisableMultiPiecesReportButton()
        {
            State.MultiPieceReportButtonEnabled = false;
            RefreshRibbonButton("MultiPiecesReportDynamicMenu");
        }

        /// <summary>
        /// Each close handler removes itself, so a handler attached on one open runs for only one
        /// close. It then re-enables forms and refreshes the four state-driven controls.
        /// </summary>
        private void Logic_OnClosedMultipiecesReport(object sender, EventArgs e)
        {
            MultiPieceController.OnClosedMultipiecesReport -= Logic_OnClosedMultipiecesReport;
            DisableOpenForms = false;

            RefreshRibbonButtons();
        }

        private void Logic_OnClosedMultipiecesSheetsReport(object sender, EventArgs e)
        {
            MultiPieceController.OnClosedMultipiecesSheetsReport -= Logic_OnClosedMultipiecesSheetsReport;
            DisableOpenForms = false;

            RefreshRibbonButtons();
        }

        private void Logic_OnClosedMultipiecesWorkbookReport(object sender, EventArgs e)
        {
            MultiPieceController.OnClosedMultipiecesWorkbookReport -= Logic_OnClosedMultipiecesWorkbookReport;
            DisableOpenForms = false;

            RefreshRibbonButtons();
        }

        private void Logic_OnClosedMultipiecesAcrossSheetsReport(object sender, EventArgs e)
        {
            MultiPieceController.OnClosedMultipiecesAcrossSheetsReport -= Logic_OnClosedMultipiecesAcrossSheetsReport;
            DisableOpenForms = false;

            RefreshRibbonButtons();
        }

        // Button return blank in parameters, and it is necessary to set the showLabel with true in root menu tag
        public string OnGetContentMultiPieceReport(IRibbonControl control)
        {
            // Same callback-name contract as the update menu. The items are listed in display
            // order, which is not the order of the handlers below.
            return
            "\r\n" +
                            "<menu xmlns='http://schemas.microsoft.com/office/2006/01/customui' itemSize='normal'>" +
                                "<button id='multiWorkbook' getLabel='GetMultiWorkbookLabel' onAction='OnMultiWorkbookButton' getImage='GetImage' tag='normal' />" +
                                "<button id='multiSheet' getLabel='GetMultiSheetLabel' onAction='OnMultiSheetButton' getImage='GetImage' tag='normal' />" +
                                "<button id='multiCustom' getLabel='GetMultiCustomtLabel' onAction='OnMultiCustomButton' getImage='GetImage' tag='normal' />" +
                                "<button id='multiAcrossSheets' getLabel='GetMultiAcrossSheetsLabel' onAction='OnMultiAcrossSheetsButton' getImage='GetImage' tag='normal' />" +
                            "</menu>";
        }

        public string GetMultiWorkbookLabel(IRibbonControl control)
        {
            return MultiPieceController.GetMultiWorkbookLabel();
        }

        public string GetMultiSheetLabel(IRibbonControl control)
        {
            return MultiPieceController.GetMultiSheetLabel();
        }

        public string GetMultiAcrossSheetsLabel(IRibbonControl control)
        {
            return MultiPieceController.GetMultiAcrossSheetsLabel();
        }

        public string GetMultiCustomtLabel(IRibbonControl control)
        {
            return MultiPieceController.GetMultiCustomLabel();
        }

        /// <summary>
        /// Delegates to the multi-piece controller. Its boolean result decides whether the workbook
        /// report continues; false stops it.
        /// </summary>
        public bool SaveAsFirst(Workbook book, ExcelSaveUtil util)
        {
            return MultiPieceController.SaveAsFirst(book, util);
        }

        /// <summary>
        /// Two guards run before opening: the method stops when the controller reports
        /// ShouldSaveInspector, or when SaveAsFirst returns false for the active workbook. Only the
        /// workbook report runs the SaveAsFirst step.
        /// </summary>
        public async void OnMultiWorkbookButton(IRibbonControl control)
        {
            if (MultiPieceController.ShouldSaveInspector())
            {
                return;
            }

            if (!SaveAsFirst(MultiPieceController.ReportWorkbook.ExcelApp.ActiveWorkbook, ExcelUtil))
            {
                return;
            }

            // The open step, the edit-mode check and the refresh callback are handed to the
            // controller together. How errors are handled is decided inside
            // HandleMultipiecesError.
            await MultiPieceController.HandleMultipiecesError(
                                    async () => { await OnMultiWorkbookButton(); },
                                    () => { return IsInEditmode(); },
                                    () => { RefreshRibbonButtons(); },
                                    "Error OnAddPiecesWorkbookButton event in Ribbon"
                                   );
        }

        public async void OnMultiSheetButton(IRibbonControl control)
        {
            if (MultiPieceController.ShouldSaveInspector())
            {
                return;
            }

            await MultiPieceController.HandleMultipiecesError(
                                    async () => { await OnMultiSheetButton(); },
                                    () => { return IsInEditmode(); },
                                    () => { RefreshRibbonButtons(); },
                                    "Error OnAddPiecesSheetButton event in Ribbon"
                                   );
        }

        public async void OnMultiCustomButton(IRibbonControl control)
        {
            if (MultiPieceController.ShouldSaveInspector())
            {
                return;
            }

            await MultiPieceController.HandleMultipiecesError(
                                    async () => { await OnMultiCustomButton(); },
                                    () => { return IsInEditmode(); },
                                    () => { RefreshRibbonButtons(); },
                                    "Error OnAddPiecesCellsButton event in Ribbon"
                                   );
        }

        public async void OnMultiAcrossSheetsButton(IRibbonControl control)
        {
            if (MultiPieceController.ShouldSaveInspector())
            {
                return;
            }

            // The open step runs only when ShouldSaveInspector returns false.
            await MultiPieceController.HandleMultipiecesError(
                                    async () => { await OnMultiAcrossSheetsButton(); },
                                    () => { return IsInEditmode(); },
                                    () => { RefreshRibbonButtons(); },
                                    "Error OnAddPiecesWorkbookButton event in Ribbon"
                                   );
        }

        /// <summary>
        /// The close handler is attached before the form opens, so a close during the await is
        /// still seen. DisableOpenForms is set before the await and cleared again if opening fails.
        /// </summary>
        private async Task OnMultiWorkbookButton()
        {
            MultiPieceController.OnClosedMultipiecesWorkbookReport += Logic_OnClosedMultipiecesWorkbookReport;
            DisableOpenForms = true;
            try
            {
                await MultiPieceController.OpenMultipiecesWorkbookReport();
            }
            catch
            {
                DisableOpenForms = false;
                throw;
            }
        }

        private async Task OnMultiSheetButton()
        {
            MultiPieceController.OnClosedMultipiecesSheetsReport += Logic_OnClosedMultipiecesSheetsReport;
            DisableOpenForms = true;
            try
            {
                await MultiPieceController.OpenMultipiecesSheetsReport();
            }
            catch
            {
                DisableOpenForms = false;
                throw;
            }
        }

        private async Task OnMultiCustomButton()
        {
            // With no active cell in a workbook that has chart sheets, the method logs and returns
            // without opening. In that case no close handler is attached and DisableOpenForms is
            // left unchanged.
            if (MultiPieceController.ActiveReportWorkbook.ExcelApp.ActiveCell == null &&
                MultiPieceController.ActiveReportWorkbook.ExistsChartSheets)
            {
                Log.LogEntry(LoggingLevelType.Info, "Add Pieces - Specific cells cannot be opened. ObmeVo does not support chart sheets.");
                return;
            }

            // OpenMultipiecesReport is called without await. DisableOpenForms is set only after
            // that call returns.
            MultiPieceController.OnClosedMultipiecesReport += Logic_OnClosedMultipiecesReport;
            MultiPieceController.OpenMultipiecesReport();
            DisableOpenForms = true;

            // Awaits an empty thread-pool task. The method therefore completes only after that
            // task finishes, which gives it the same Task-returning shape as the other three open
            // steps.
            await Task.Run(() => { });
        }

        private async Task OnMultiAcrossSheetsButton()
        {
            // The close handler is attached before validation, so it stays attached even when
            // validation fails. DisableOpenForms is set only after the awaited open completes, and
            // only on the validated path.
            MultiPieceController.OnClosedMultipiecesAcrossSheetsReport += Logic_OnClosedMultipiecesAcrossSheetsReport;
            if (MultiPieceController.ValidateMultipiecesAcrossSheetsReport())
            {
                await MultiPieceController.OpenMultipiecesAcrossSheetsReport();
                DisableOpenForms = true;
            }
        }

        #endregion

        #region Options Dynamic Menu Button

        public string GetOptionsLabel(IRibbonControl control)
        {
            return OptionsController.GetOptionsLabel();
        }

        /// <summary>
        /// Builds a new form and controller on each click. No reference to them is kept here.
        /// </summary>
        public void OpenOptionsWindow(IRibbonControl control)
        {
            IOptionsForm optionsForm = new OptionsForm();
            OptionsFormController controller = new OptionsFormController(optionsForm);
            controller.LaunchForm();
        }

        #endregion

        #region Help Dynamic Menu Button

        // Button return blank in parameters, and it is necessary to set the showLabel with true in root menu tag
        public string OnGetContentHelp(IRibbonControl control)
        {
            // Same callback-name contract as the other dynamic menus. These item ids have no entry
            // in the small-icon table, so GetImage returns null for them.
            return
            "\r\n" +
                            "<menu xmlns='http://schemas.microsoft.com/office/2006/01/customui' itemSize='normal'>" +
                                "<button id='helpUsserGuide' getLabel='GetHelpUserGuideLabel' onAction='OnOpenUserGuideButton' getImage='GetImage' tag='normal' />" +
                                "<button id='helpReleaseNotes' getLabel='GetHelpReleaseNotesLabel' onAction='OnOpenReleaseNotesButton' getImage='GetImage' tag='normal' />" +
                                "<button id='helpAbout' getLabel='GetHelpAboutLabel' onAction='OnOpenAboutWindowButton' getImage='GetImage' tag='normal' />" +
                            "</menu>";
        }

        public string GetHelpLabel(IRibbonControl control)
        {
            return HelpController.GetHelpLabel();
        }

        public string GetHelpUserGuideLabel(IRibbonControl control)
        {
            return HelpController.GetHelpUserGuideLabel();
        }

        public string GetHelpReleaseNotesLabel(IRibbonControl control)
        {
            return HelpController.GetHelpReleaseNotesLabel();
        }

        public string GetHelpAboutLabel(IRibbonControl control)
        {
            return HelpController.GetHelpAboutLabel();
        }

        /// <summary>
        /// Builds the PDF path from the documentation folder, a fixed prefix, the version year, the
        /// file part and the language. For example, "_ReleaseNotes_" with "EN" ends in
        /// "PolyWorksObmeVo" + year + "_ReleaseNotes_EN.pdf". If that file does not exist, the
        /// English name is tried instead. If it still cannot be opened, an error box is shown.
        /// </summary>
        private void OpenPdf(string file, string lang)
        {
            string studioversion = FileService.GetVersionYear();
            string filePDF = new Config().DocumentationFilePath + "PolyWorksObmeVo" + studioversion + file + lang + ".pdf";

            if (!FileService.Exists(filePDF))
                filePDF = new Config().DocumentationFilePath + "PolyWorksObmeVo" + studioversion + file + "EN.pdf";

            if (!FileService.OpenFile(filePDF))
            {
                var msg = HelpController.GetUnexpectedErrorMsg();
                var caption = HelpController.GetMessageTitle();

                MessageBox.Show(msg, caption);
            }
        }

        /// <summary>
        /// Both callers pass "EN", so the language fallback in OpenPdf produces the same path as
        /// the first try.
        /// </summary>
        public void OnOpenUserGuideButton(IRibbonControl control)
        {
            OpenPdf("_Inspector_UserGuide_","EN");
        }

        public void OnOpenReleaseNotesButton(IRibbonControl control)
        {
            OpenPdf("_ReleaseNotes_", "EN");
        }

        public void OnOpenAboutWindowButton(IRibbonControl control)
        {
            AboutForm about = new AboutForm();
            // Wrapping Excel's main window handle in a NativeWindow makes it the owner of the
            // modal About dialog. ReleaseHandle then detaches the wrapper after the dialog closes,
            // without affecting Excel's window.
            NativeWindow nativeWindow = new NativeWindow();
            nativeWindow.AssignHandle(ExcelDnaUtil.WindowHandle);
            about.ShowDialog(nativeWindow);
            nativeWindow.ReleaseHandle();
        }

        #endregion

        #region Undo Button

        public string GetUndoLabel(IRibbonControl control)
        {
            return UndoController.GetUndoLabel();
        }

        public string GetUndoScreentip(IRibbonControl control)
        {
            return UndoController.GetRestoreLastInsertMsg();
        }

        /// <summary>
        /// Undo runs only when Excel is not editing a cell; otherwise a warning is shown. After
        /// undoing, the button stays enabled only while the workbook's undo stack still holds
        /// entries.
        /// </summary>
        public void UndoAction(IRibbonControl control)
        {
            if (!IsInEditmode())
            {
                GetActiveWorkbook().RLUndoManager.UndoLastInsert();
                State.UndoButtonEnabled = GetActiveWorkbook().RLUndoManager.GetStackSize() > 0;
                RefreshRibbonButton("UndoBtn");
            }
            else
            {
                MessageBox.Show(UndoController.GetExcelInEditModeMessage(), UndoController.GetWarningWindowCaption());
            }
        }

        /// <summary>
        /// The type argument is not read. The enabled flag is recomputed from the undo stack size
        /// alone, and the undo button is refreshed.
        /// </summary>
        public void SetUndoEventType(string type)
        {
            State.UndoButtonEnabled = GetActiveWorkbook().RLUndoManager.GetStackSize() > 0;
            RefreshRibbonButton("UndoBtn");
        }

        public bool GetEnabledUndoButton(IRibbonControl control)
        {
            if (!IsEnabledAllowed(control))
                return false;

            return State.UndoButtonEnabled;
        }

        #endregion

        #region Find & Replace Dialog

        /// <summary>
        /// A repurposed built-in command callback. The warning controller runs first, and cancel is
        /// set to false in the finally block, so Excel's own Find &amp; Replace still runs
        /// afterwards, even when the warning throws and the exception is logged.
        /// </summary>
        public void FindAndReplaceClick(IRibbonControl control, ref bool cancel)
        {
            try
            {
                FindReplaceWarningController warning = new FindReplaceWarningController(new ConfirmDialogManager(), new RLPreferencesWrapper(), ObmeVoApp.App.ActiveWorkbook);
                warning.LaunchWarning();

                return;
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
            finally
            {
                cancel = false;
            }
        }

        #endregion

        #region Auxiliary Methods

        private IReportWorkbook GetActiveWorkbook()
        {
            return ObmeVoApp.App.ActiveWorkbook;
        }

        /// <summary>
        /// A non-interactive Excel counts as not editing. Otherwise Interactive is set off and back
        /// on, and any exception from that toggle is treated as meaning a cell is being edited.
        /// </summary>
        private bool IsInEditmode()
        {
            var excel = ObmeVoApp.App.ExcelApp;

            if (!excel.Interactive)
            {
                return false;
            }

            try
            {
                excel.Interactive = false;
                excel.Interactive = true;
                return false;
            }
            catch
            {
                return true;
            }
        }

        #endregion

        #region ReplacePiece Button

        public string ReplacePieceGetLabel(IRibbonControl control)
        {
            return ReplacePieceRibbon.GetLabel(control);
        }

        public string ReplacePieceGetScreentip(IRibbonControl control)
        {
            return ReplacePieceRibbon.GetScreenTip(control);
        }

        /// <summary>
        /// Combines the general gate with the per-workbook replace-piece flag.
        /// </summary>
        public bool ReplacePieceGetEnabled(IRibbonControl control)
        {
            if (!IsEnabledAllowed(control))
                return false;

            return State.ReplacePieceButtonEnabled;
        }

        /// <summary>
        /// Stores the flag in the active workbook's state, then invalidates just this button.
        /// </summary>
        public void EnableReplacePieceButton(bool isEnabled)
        {
            State.ReplacePieceButtonEnabled = isEnabled;
            RefreshRibbonButton("ReplacePieceBtn");
        }

        /// <summary>
        /// Removes itself so that each replace-piece action handles a single close, then re-enables
        /// forms and refreshes the gated controls.
        /// </summary>
        private void ReplacePieceRibbon_OnCloseReplacePiece(object sender, EventArgs e)
        {
            ReplacePieceRibbon.OnCloseReplacePiece -= ReplacePieceRibbon_OnCloseReplacePiece;
            DisableOpenForms = false;

            RefreshRibbonButtons();
        }

        public Bitmap ReplacePieceGetImage(IRibbonControl control)
        {
            // Goes through the shared GetImage, so the icon size comes from this control's tag.
            return GetImage(control);
        }

        public void ReplacePieceAction(IRibbonControl control)
        {
             // The close handler and the form flag are set, and the controls are refreshed, before
             // DoAction runs. The gated buttons are therefore already greyed out while the
             // replace-piece work is underway.
             ReplacePieceRibbon.OnCloseReplacePiece += ReplacePieceRibbon_OnCloseReplacePiece;
             DisableOpenForms = true;

            RefreshRibbonButtons();

            ReplacePieceRibbon.DoAction(control);
        }
        #endregion

        /// <summary>
        /// The shared gate for every enabled callback: at least one workbook must be open and no
        /// tracked form may be open.
        /// </summary>
        private bool IsEnabledAllowed(IRibbonControl control)
        {
            if (!GetStartupStatus(control)) { return false; }
            if (DisableOpenForms) { return false; }

            return true;
        }

        /// <summary>
        /// Refreshes only the four controls whose enabled state depends on DisableOpenForms or on
        /// the stored flags. The task pane toggle, Options and Help are not re-queried here.
        /// </summary>
        private void RefreshRibbonButtons()
        {
            RefreshRibbonButton("ReplacePieceBtn");
            RefreshRibbonButton("UndoBtn");
            RefreshRibbonButton("MultiPiecesReportDynamicMenu");
            RefreshRibbonButton("UpdateDynamicMenu");
        }

        /// <summary>
        /// InvalidateControl makes Office call that control's get callbacks again. A failure,
        /// including a handle that has not been set yet, is logged rather than passed back to the
        /// ribbon.
        /// </summary>
        private void RefreshRibbonButton(string buttonName)
        {
            try
            {
                _ribbon.InvalidateControl(buttonName);
            }
            catch (Exception e)
            {
                Log.LogEntry(e);
            }
        }
    }
}
