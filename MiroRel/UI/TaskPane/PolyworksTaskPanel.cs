/*
 * Hosts a workbook's task pane for a controller that listens to the three button events and
 * answers with the Render methods, which reach the controls through UseInvoke. Every detail panel
 * sits on its own page of a tab control whose tabs are shrunk out of sight, so choosing a page
 * switches the panel shown below the tree. Selecting a tree node asks PanelManager for the panel
 * that takes it, shows that page and loads it with the selection's context. The connection state
 * lives in Model, which the controller assigns, and the texts come from SetLangModel.
 */
using MiroRel.Controller.TaskPane;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.UI.Controls;
using MiroRel.UI.Forms;
using MiroRel.UI.Util;
using MiroRel.Util;
using PWInspector.Common.Models;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiroRel.UI.TaskPane
{
    /// <summary>
    /// The content of a workbook's task pane: connect, disconnect and refresh buttons, the
    /// connection state, the tree of the connected instance and, below it, the detail panel of
    /// the selected node as TreeViewPanelManager picks it.
    /// </summary>
    public class PolyworksTaskPanel : UserControl, IPolyworksTaskPanel
    {
        private Button btnConnect;
        private Button btnDisconnect;
        private Button btnRefresh;
        private Button btnIncreaseFont;
        private Button btnDecreaseFont;
        private Label lblStatus;
        private Label lblLoading;
        private Label lblWarningOutOfRange;
        private ToolTip toolTip;
        private SplitContainer splitContainer;
        private TreeViewPanel treeViewPanel;
        /// <summary>
        /// Flat buttons one pixel high hide the tabs, leaving only the selected page visible.
        /// </summary>
        private TabControl tabPanels;

        private TreeViewPanelManager PanelManager { get; set; }
        private PolyworksTaskPanelLangModel LangModel { get; set; }
        private FontUtil FontUtil { get; set; }

        public PolyworksTaskPanelModel Model { get; set; }

        public event EventHandler OnClickConnect;

        public event EventHandler OnClickDisconnect;

        public event EventHandler OnClickRefreshTreeView;

        public PolyworksTaskPanel()
        {
            InitializeComponent();
            FontUtil = new FontUtil();
            PanelManager = new TreeViewPanelManager();
            // The pages exist only once InitializeComponent has run, so it must come first.
            PanelManager.AddPanels(tabPanels.TabPages);
            treeViewPanel.OnTreeNodeSelected += TreeViewPanel_OnTreeNodeSelected;
        }

        private void InitializeComponent()
        {
            this.btnConnect = new Button { Name = "btnConnect", AutoSize = true };
            this.btnDisconnect = new Button { Name = "btnDisconnect", AutoSize = true };
            this.btnRefresh = new Button { Name = "btnRefresh", AutoSize = true };
            this.btnIncreaseFont = new Button { Name = "btnIncreaseFont", AutoSize = true };
            this.btnDecreaseFont = new Button { Name = "btnDecreaseFont", AutoSize = true };
            this.lblStatus = new Label { Name = "lblStatus", AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
            this.lblLoading = new Label { Name = "lblLoading", AutoSize = true, Padding = new Padding(0, 6, 0, 0), Visible = false };
            this.lblWarningOutOfRange = new Label { Name = "lblWarningOutOfRange", Dock = DockStyle.Top, ForeColor = Color.DarkRed, Visible = false };
            this.toolTip = new ToolTip();
            this.treeViewPanel = new TreeViewPanel { Name = "treeViewPanel", Dock = DockStyle.Fill };
            this.tabPanels = new TabControl
            {
                Name = "tabPanels",
                Dock = DockStyle.Fill,
                Appearance = TabAppearance.FlatButtons,
                ItemSize = new Size(0, 1),
                SizeMode = TabSizeMode.Fixed,
                Visible = false
            };
            AddDisplayPanel(new ProjectProperties());
            AddDisplayPanel(new PieceProperties());
            AddDisplayPanel(new PieceTemplateProperties());
            AddDisplayPanel(new ControlViewDimensions());
            AddDisplayPanel(new DimensionsGrid());
            AddDisplayPanel(new ObjectProperties());
            AddDisplayPanel(new ReportItemSnapshot());
            AddDisplayPanel(new ReportItemTable());

            this.splitContainer = new SplitContainer { Name = "splitContainer", Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            this.splitContainer.Panel1.Controls.Add(this.treeViewPanel);
            this.splitContainer.Panel2.Controls.Add(this.tabPanels);

            var buttons = new FlowLayoutPanel { Name = "buttons", Dock = DockStyle.Top, AutoSize = true, WrapContents = true };
            buttons.Controls.AddRange(new Control[] { this.btnConnect, this.btnDisconnect, this.btnRefresh,
                this.btnDecreaseFont, this.btnIncreaseFont, this.lblStatus, this.lblLoading });

            this.btnConnect.Click += (s, e) => OnClickConnect?.Invoke(this, EventArgs.Empty);
            this.btnDisconnect.Click += (s, e) => OnClickDisconnect?.Invoke(this, EventArgs.Empty);
            this.btnRefresh.Click += (s, e) => OnClickRefreshTreeView?.Invoke(this, EventArgs.Empty);
            this.btnIncreaseFont.Click += (s, e) => { FontUtil.IncreaseFontSize(this.Controls); treeViewPanel.ApplyFontActivePieceNode(FontUtil.FontSize); };
            this.btnDecreaseFont.Click += (s, e) => { FontUtil.DecreaseFontSize(this.Controls); treeViewPanel.ApplyFontActivePieceNode(FontUtil.FontSize); };

            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.lblWarningOutOfRange);
            this.Controls.Add(buttons);
            this.Name = "PolyworksTaskPanel";
            this.Size = new Size(300, 600);
            SetButtons(false);
        }

        /// <summary>
        /// Each detail panel sits on its own page, where TreeViewPanelManager finds it.
        /// </summary>
        private void AddDisplayPanel(UserControl panel)
        {
            panel.Dock = DockStyle.Fill;
            var page = new TabPage();
            // The panel is the page's first control, which SetLangModel and the selection handler
            // rely on.
            page.Controls.Add(panel);
            this.tabPanels.TabPages.Add(page);
        }

        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            LangModel = langModel;
            btnConnect.Text = langModel.ConnectButton;
            btnDisconnect.Text = langModel.DisconnectButton;
            btnRefresh.Text = langModel.RefreshButton;
            btnIncreaseFont.Text = langModel.IncreaseFontButton;
            btnDecreaseFont.Text = langModel.DecreaseFontButton;
            lblLoading.Text = langModel.LoadingTreeViewMessage;
            lblWarningOutOfRange.Text = langModel.WarningOutOfRangeLabel;
            treeViewPanel.SetLangModel(langModel);
            foreach (TabPage page in tabPanels.TabPages)
            {
                // Each cast matches at most one panel type; the piece-template and report panels
                // get no texts here.
                Control panel = page.Controls[0];
                (panel as ProjectProperties)?.SetLangModel(langModel);
                (panel as PieceProperties)?.SetLangModel(langModel);
                (panel as ControlViewDimensions)?.SetLangModel(langModel);
                (panel as DimensionsGrid)?.SetLangModel(langModel);
                (panel as ObjectProperties)?.SetLangModel(langModel);
            }
            // The connected status text is written by RenderConnected instead, with the source
            // name.
            if (Model == null || !Model.IsConnected)
            {
                lblStatus.Text = langModel.DisconnectedLabel;
            }
        }

        /// <summary>
        /// The pane starts disconnected: only Connect is offered.
        /// </summary>
        public void StartLoading()
        {
            RenderDisconnected();
        }

        public Task RefreshTreeView()
        {
            // Reloads the source stored by RenderConnected.
            return treeViewPanel.StartAndExpand(treeViewPanel.ActiveSource);
        }

        public void ShowTooltip(string msg)
        {
            // The tooltip opens just under the status label and stays for 5000 ms.
            UseInvoke(() => toolTip.Show(msg, lblStatus, 0, lblStatus.Height, 5000));
        }

        public void ShowMessageBox(string msg, string caption)
        {
            // Shown on the calling thread, not through UseInvoke.
            new PolyMessageBox().Show(msg, caption);
        }

        public void RenderShowLoading()
        {
            UseInvoke(() =>
            {
                lblLoading.Visible = true;
                btnConnect.Enabled = false;
                btnDisconnect.Enabled = false;
                btnRefresh.Enabled = false;
            });
        }

        public void RenderHideLoading()
        {
            UseInvoke(() =>
            {
                lblLoading.Visible = false;
                // A missing model counts as disconnected.
                SetButtons(Model != null && Model.IsConnected);
            });
        }

        public void RenderDisconnected()
        {
            UseInvoke(() =>
            {
                lblLoading.Visible = false;
                // Before SetLangModel, the label gets no text.
                lblStatus.Text = LangModel?.DisconnectedLabel;
                SetButtons(false);
            });
        }

        /// <summary>
        /// Shows the source connected to and loads its tree, the active piece expanded.
        /// </summary>
        public async Task RenderConnected(string selectedSrc)
        {
            UseInvoke(() =>
            {
                // With no lang model, the text is the source name after a space.
                lblStatus.Text = LangModel?.ConnectedLabel + " " + selectedSrc;
                toolTip.SetToolTip(lblStatus, selectedSrc);
            });
            // Stored before loading so that RefreshTreeView reloads the same source.
            treeViewPanel.ActiveSource = selectedSrc;
            // Awaited outside UseInvoke; the buttons switch to connected only after the tree has
            // loaded.
            await treeViewPanel.StartAndExpand(selectedSrc);
            UseInvoke(() =>
            {
                lblLoading.Visible = false;
                SetButtons(true);
            });
        }

        /// <summary>
        /// Back to the state of a pane never connected: no tree, no detail, no warning.
        /// </summary>
        public void Reset()
        {
            UseInvoke(() =>
            {
                // Unlike RenderHideLoading, this needs Model to be set.
                Model.IsConnected = false;
                treeViewPanel.Clear();
                tabPanels.Visible = false;
                lblWarningOutOfRange.Visible = false;
            });
            // Resets the status text and buttons after the tree is cleared.
            RenderDisconnected();
        }

        public void ApplyFontSize(int fontSize)
        {
            UseInvoke(() =>
            {
                FontUtil.ApplyFontSize(this.Controls, fontSize);
                // The active piece node is styled separately from the other controls.
                treeViewPanel.ApplyFontActivePieceNode(fontSize);
            });
        }

        public void DrawWarningOutOfRange(bool show)
        {
            UseInvoke(() => lblWarningOutOfRange.Visible = show);
        }

        /// <summary>
        /// Shows the panel that takes the selected node, loaded with the node's context; no panel
        /// takes it, none is shown. A failed load is logged.
        /// </summary>
        private async void TreeViewPanel_OnTreeNodeSelected(object sender, TreeNodeObj node)
        {
            // Being async void, it logs every failure itself so none escapes the event.
            try
            {
                // Null when no panel takes the node.
                IViewTreeDisplay panel = PanelManager.FindPanelToDisplay(node);
                if (panel == null)
                {
                    tabPanels.Visible = false;
                    return;
                }
                // The panel's parent is the page that AddDisplayPanel made for it.
                tabPanels.SelectedTab = (TabPage)panel.GetUserControl().Parent;
                tabPanels.Visible = true;
                // The context comes from the tree's selection, not from the node argument.
                await panel.LoadDisplayAsync(node, treeViewPanel.GetSelectedContext());
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        private void SetButtons(bool connected)
        {
            // Connect is enabled exactly when Disconnect and Refresh are not.
            btnConnect.Enabled = !connected;
            btnDisconnect.Enabled = connected;
            btnRefresh.Enabled = connected;
        }

        private void UseInvoke(Action f)
        {
            // Invoke runs the action on the control's thread and waits for it; on that thread, it
            // runs at once.
            if (this.InvokeRequired)
            {
                this.Invoke(f);
                return;
            }

            f();
        }
    }
}
