/*
 * Shows a hierarchy of workspaces, projects, pieces, reports and their items in a WinForms tree,
 * and keeps it in step with a workbook held by TreeViewLogic. StartAndExpand first checks that the
 * workspace is stable. StartLoading then builds a data tree through the logic, and FillTree_
 * copies it into TreeNodes whose Tag holds each TreeNodeObj. RestoreExpand afterwards opens the
 * path down to the active piece. Each later expansion fetches children through Logic.ExpandNode,
 * using a Context built by walking from the node up to the root. UI work goes through UseInvoke,
 * so callers on other threads reach the window thread.
 */
using PWInspector.Common.Models;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.TaskPane;
using MiroRel.UI.Forms;
using MiroRel.UI.Forms.SimpleMessage;
using MiroRel.UI.Util;
using MiroRel.Util;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace MiroRel.UI.TaskPane
{
    public partial class TreeViewPanel : UserControl
    {
        /// <summary>
        /// Created once in the constructor; it supplies the data tree, loads children on expansion
        /// and exposes the workbook whose refresh event reloads this panel.
        /// </summary>
        TreeViewLogic Logic;
        PolyworksTaskPanelLangModel LangModel { get; set; }
        public string ActiveSource { get; set; }

        /// <summary>
        /// Taken from a fresh TreeNode in StartLoading and used to undo the highlight. While null,
        /// SwitchColor leaves the previous node's colours as they are.
        /// </summary>
        private Color? BackColorUnselection;
        private Color? ForeColorUnselection;
        /// <summary>
        /// Last highlighted node, reset by Init so a node from a replaced tree is not recoloured.
        /// </summary>
        private TreeNode PreviousSelectedNode;
        /// <summary>
        /// True only while ExpandNodes calls node.Expand on the window thread, so
        /// TreeView_AfterExpand does not fetch the same children a second time.
        /// </summary>
        private bool RestoringExpand;

        public event EventHandler<TreeNodeObj> OnTreeNodeSelected;
        public event EventHandler<bool> OnChangePieceMenuDisplayed;

        /// <summary>
        /// Snapshot of the workbook's active piece, rebuilt on each load; FillTree_ and ExpandNodes
        /// compare node ids against it.
        /// </summary>
        private ActivePiece ActivePiece;
        /// <summary>
        /// Set by FillTree_ when a piece or template matches ActivePiece.Id. Init does not reset
        /// it, so it keeps the last match until another one is found.
        /// </summary>
        private TreeNode ActivePieceNode;

        public TreeViewPanel()
        {
            InitializeComponent();
            Logic = new TreeViewLogic();
            Init();
        }

        /// <summary>
        /// Needs to be called before any menu or error message is shown, since those read their
        /// texts from LangModel.
        /// </summary>
        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            LangModel = langModel;
            Logic.SetLangModel(langModel);
        }

        public async Task StartLoading(string dataSource)
        {
            Init();
            // Removing before adding keeps exactly one subscription of this handler, however often
            // the tree is reloaded.
            Logic.ReportWorkbook.OnRefreshTreeview -= new EventHandler(RefreshTreeView);
            Logic.ReportWorkbook.OnRefreshTreeview += new EventHandler(RefreshTreeView);
            var ctx = Logic.ActiveReportWorkbook.Context;
            // Needs to be set before FillTree runs, because FillTree_ reads ActivePiece.Id for
            // every piece child.
            ActivePiece = new ActivePiece(ctx.ActiveWorkspace.Id, ctx.ActiveWorkspace.Name, ctx.ActiveProject.Id, ctx.ActiveProject.Name, ctx.ActivePiece.Id, ctx.ActivePiece.BaseName);
            // An empty node filled with the root's data; its default colours become the unselected
            // colours used by SwitchColor.
            var windowsRoot = new System.Windows.Forms.TreeNode();
            var root = CreateTree(dataSource);
            FillTree(windowsRoot, root);
            BackColorUnselection = windowsRoot.BackColor;
            ForeColorUnselection = windowsRoot.ForeColor;
            UpdateTreeView(windowsRoot);
            // Task.Delay(0) returns a completed task, so the method otherwise runs synchronously.
            await Task.Delay(0);
        }

        /// <summary>
        /// Empties the tree, as on a disconnect.
        /// </summary>
        public void Clear()
        {
            UseInvoke(() => treeView.Nodes.Clear());
            Init();
        }

        public async Task RestoreExpand()
        {
            await Task.Delay(0);
            await ExpandNodes(treeView.Nodes);
        }

        /// <summary>
        /// Returns null when nothing is selected; otherwise returns the ids and names gathered from
        /// the selected node and its ancestors.
        /// </summary>
        public Context GetSelectedContext()
        {
            if (treeView.SelectedNode == null)
            {
                return null;
            }
            return GetContext(treeView.SelectedNode);
        }

        public void ApplyFontActivePieceNode(int fontSize)
        {
            ApplyFontActivePieceNode_(fontSize);
        }

        /// <summary>
        /// Does nothing when the workspace is not stable. After loading, it selects the root on the
        /// window thread, which raises AfterSelect and so OnTreeNodeSelected. Nodes[0] exists
        /// because UpdateTreeView_ has just added the root.
        /// </summary>
        public async Task StartAndExpand(string activeSource)
        {
            try
            {
                if (await IsInStableState())
                {
                    await StartLoading(activeSource);
                    await RestoreExpand();

                    this.Invoke((MethodInvoker)delegate
                    {
                        treeView.SelectedNode = treeView.Nodes[0];
                    });
                }
            }
            catch (IMOpenAPI.RestException restEx)
            {
                // The rest error's body is read as JSON. Only one specific error id leads to the
                // edit-mode tooltip; rest errors with other ids end here silently. Other
                // exceptions propagate to the caller.
                LanroVel.Inspector.ExceptionContent exceptionContent = null;
                using (var jsonTextReader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(restEx.Content)))
                {
                    exceptionContent = new Newtonsoft.Json.JsonSerializer().Deserialize<LanroVel.Inspector.ExceptionContent>(jsonTextReader);
                }
                if (exceptionContent != null)
                {
                    if (exceptionContent.id == "29e6bfdb-a317-4b07-93e4-d36877a88b56")
                    {
                        Logic.ReportWorkbook.NotifyShowTooltipError(LangModel.InspectorEditModeMessage);
                    }
                }
            }
        }

        private void Init()
        {
            BackColorUnselection = null;
            ForeColorUnselection = null;
            PreviousSelectedNode = null;
        }

        /// <summary>
        /// The Tag cast assumes the node was built by FillTree_. Errors are logged rather than
        /// thrown, because this runs as an event handler.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (treeView.SelectedNode == e.Node)
                {
                    SwitchColor(e.Node);

                    OnTreeNodeSelected?.Invoke(sender, (TreeNodeObj)e.Node.Tag);
                }
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// Walks from the node to the root, and each recognised type writes its id and name. The
        /// walk goes upward, so if two ancestors share a type, the one nearer the root wins.
        /// Example: a Report under piece P, project Q and workspace W gives Report, Piece=P,
        /// Project=Q and Workspace=W, while Feature and the other fields keep their defaults.
        /// </summary>
        private Context GetContext(TreeNode nodeStart)
        {
            TreeNode cur = nodeStart;
            var ctx = new Context();

            while (cur != null)
            {
                var node = (TreeNodeObj)cur.Tag;
                if (node != null)
                {
                    if (node.Type == TreeNodeObj.TreeNodeType.Workspace)
                    {
                        ctx.Workspace = node.Id;
                        ctx.WorkspaceName = node.Name;
                    }

                    if (node.Type == TreeNodeObj.TreeNodeType.Project)
                    {
                        ctx.Project = node.Id;
                        ctx.ProjectName = node.Name;
                    }

                    if (node.Type == TreeNodeObj.TreeNodeType.Piece)
                    {
                        ctx.Piece = node.Id;
                        ctx.PieceName = node.Name;
                    }

                    // A template fills the same Piece fields as a piece, so callers tell them
                    // apart only by the node's Type.
                    if (node.Type == TreeNodeObj.TreeNodeType.PieceTemplate)
                    {
                        ctx.Piece = node.Id;
                        ctx.PieceName = node.Name;
                    }

                    if (node.Type == TreeNodeObj.TreeNodeType.Report)
                    {
                        ctx.Report = node.Id;
                        ctx.ReportName = node.Name;
                    }

                    if (node.Type == TreeNodeObj.TreeNodeType.ReportItemTable)
                    {
                        ctx.ReportItemTable = node.Id;
                        ctx.ReportItemTableName = node.Name;
                    }

                    if (node.Type == TreeNodeObj.TreeNodeType.ControlView)
                    {
                        ctx.ControlView = node.Id;
                        ctx.ControlViewName = node.Name;
                    }
                    
                    if (node.Type == TreeNodeObj.TreeNodeType.Feature)
                    {
                        ctx.Feature = node.Id;
                        ctx.FeatureName = node.Name;
                    }
                }
                cur = cur.Parent;
            }

            return ctx;
        }

        /// <summary>
        /// Used by ExpandNodes: children are loaded before node.Expand is called, and are redrawn
        /// without suspending drawing.
        /// </summary>
        private async Task Expand(TreeNodeObj node, TreeNode guiNode)
        {
            var Context = GetContext(guiNode);
            await Logic.ExpandNode(node, Context);
            UpdateFromTreeNode(guiNode, node);
        }

        /// <summary>
        /// Declared async void, so every error is caught and logged here. NotifyAfterRefresh is
        /// raised on both the restore path and the normal path.
        /// </summary>
        private async void TreeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (RestoringExpand)
                {
                    // ExpandNodes has already loaded this node's children.
                    this.Logic.ReportWorkbook.NotifyAfterRefresh();
                    return;
                }
                TreeNodeObj node = (TreeNodeObj)e.Node.Tag;
                TreeNode nodeUI = e.Node;
                var Context = GetContext(nodeUI);
                await Logic.ExpandNode(node, Context);
                UpdateFromTreeNodeSuspendLayout(nodeUI, node);

                this.Logic.ReportWorkbook.NotifyAfterRefresh();
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        private TreeNodeObj CreateTree(string dataSource)
        {
            return Logic.CreateTree(dataSource);
        }

        /// <summary>
        /// Raised by the workbook, on the notification's thread. It reloads from ActiveSource on the
        /// window thread, and errors other than the handled rest error are logged here.
        /// </summary>
        private async void RefreshTreeView(object sender, EventArgs e)
        {
            try
            {
                Task refresh = null;
                // Invoke waits until the lambda returns, so refresh already holds the task when it
                // is awaited. Exceptions from that task are logged below.
                UseInvoke(() => refresh = StartAndExpand(ActiveSource));
                await refresh;
            }
            catch (Exception ex)
            {
                Log.LogEntry(ex);
            }
        }

        /// <summary>
        /// A rest error is rethrown so that StartAndExpand can inspect its body. Any other failure
        /// counts as not stable and yields false.
        /// </summary>
        private async Task<bool> IsInStableState()
        {
            var returnValue = true;
            try
            {
                await Logic.GetStableWorkspace();
            }
            catch (IMOpenAPI.RestException restEx)
            {
                throw restEx;
            }
            catch (Exception)
            {
                returnValue = false;
            }
            return returnValue;
        }

        private void FillTree(TreeNode guiNode, TreeNodeObj tree, bool recursive = true)
        {
            UseInvoke(() => FillTree_(guiNode, tree, recursive));
        }

        private void UpdateTreeView(TreeNode windowsRoot)
        {
            UseInvoke(() => UpdateTreeView_(windowsRoot));
        }

        /// <summary>
        /// Sets Text, Name (the id) and Tag, then adds one child TreeNode per data child. With
        /// recursive false, only one level is filled; the calls shown all use the default true.
        /// </summary>
        private void FillTree_(TreeNode guiNode, TreeNodeObj tree, bool recursive = true)
        {
            guiNode.Text = tree.Name;
            guiNode.Name = tree.Id;
            guiNode.Tag = tree;

            foreach (var c in tree.Children)
            {
                var tn = new TreeNode();
                if (c.Type == TreeNodeObj.TreeNodeType.Piece || c.Type == TreeNodeObj.TreeNodeType.PieceTemplate)
                {
                    // When ActivePiece.Id is null or empty, no piece is made bold.
                    if (!String.IsNullOrEmpty(ActivePiece.Id) && c.Id == ActivePiece.Id)
                    {
                        tn.NodeFont = new Font(this.treeView.Font, FontStyle.Bold);
                        ActivePieceNode = tn;
                    }
                }
                guiNode.Nodes.Add(tn);
                if (c.Type == TreeNodeObj.TreeNodeType.Piece || c.Type == TreeNodeObj.TreeNodeType.PieceTemplate)
                {
                    // This clears the data tree itself, so pieces other than the active one get no
                    // child nodes until they are loaded again.
                    if (c.Id != ActivePiece.Id)
                    {
                        c.Children.Clear();
                    }
                }
                if (recursive)
                {
                    FillTree_(tn, c, true);
                }
            }
        }

        /// <summary>
        /// Replaces every top-level node with the single new root.
        /// </summary>
        private void UpdateTreeView_(TreeNode windowsRoot)
        {
            treeView.Nodes.Clear();
            treeView.Nodes.Add(windowsRoot);
            treeView.Update();
        }

        /// <summary>
        /// Existing children are cleared first, so repeated expansions do not duplicate them.
        /// FillTree runs directly, because the lambda is already on the window thread.
        /// </summary>
        private void UpdateFromTreeNode(TreeNode guiNode, TreeNodeObj node)
        {
            UseInvoke(new Action(() =>
            {
                guiNode.Nodes.Clear();
                FillTree(guiNode, node);
                treeView.Update();
            }));
        }

        /// <summary>
        /// Layout is suspended on the panel, and drawing on the tree, while the expanded node's
        /// children are rebuilt. The tree is drawn again only after Update: when this runs inside
        /// Expand, Mono then scrolls the rows below the node, and rows painted before that were
        /// drawn twice.
        /// </summary>
        private void UpdateFromTreeNodeSuspendLayout(TreeNode nodeUI, TreeNodeObj node)
        {
            UseInvoke(new Action(() =>
            {
                treeView.BeginUpdate();
                nodeUI.Nodes.Clear();
                this.SuspendLayout();
                FillTree(nodeUI, node);
                this.ResumeLayout();
                treeView.Update();
                treeView.EndUpdate();
            }));
        }

        /// <summary>
        /// Depth-first. Pieces other than the active one are skipped. The active piece is expanded,
        /// and then the loop at its level stops, so its siblings and its own children are not
        /// visited. Outer levels still continue. Example: root, then project A with P1 active and
        /// P2, then project B: root, A and P1 are expanded, and then B; B's pieces are skipped.
        /// </summary>
        private async Task ExpandNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                var nodeObj = (TreeNodeObj)node.Tag;

                if (nodeObj.Type == TreeNodeObj.TreeNodeType.Piece ||
                    nodeObj.Type == TreeNodeObj.TreeNodeType.PieceTemplate)
                {
                    if (nodeObj.Id != ActivePiece.Id)
                    {
                        continue;
                    }
                }

                // Children are loaded before Expand is called, so the AfterExpand that follows
                // only has to notify.
                await Expand((TreeNodeObj)node.Tag, node);
                UseInvoke(new Action(() =>
                {
                    RestoringExpand = true;
                    try { node.Expand(); }
                    finally { RestoringExpand = false; }
                }));

                if (nodeObj.Type == TreeNodeObj.TreeNodeType.Piece ||
                    nodeObj.Type == TreeNodeObj.TreeNodeType.PieceTemplate)
                {
                    if (nodeObj.Id == ActivePiece.Id)
                    {
                        break;
                    }
                }

                await ExpandNodes(node.Nodes);
            }
        }

        /// <summary>
        /// Runs on the window thread. It restores the previous node only for the colours that were
        /// captured, then marks the new node with white text on blue.
        /// </summary>
        private void SwitchColor(TreeNode selectedNode)
        {
            UseInvoke(new Action(() =>
            {
                if (PreviousSelectedNode != null)
                {
                    //remove color from previous node
                    if (ForeColorUnselection != null)
                        PreviousSelectedNode.ForeColor = ForeColorUnselection.Value;

                    if (BackColorUnselection != null)
                        PreviousSelectedNode.BackColor = BackColorUnselection.Value;
                }

                selectedNode.ForeColor = Color.White;
                selectedNode.BackColor = Color.DodgerBlue;

                //Save current selected node for next call
                PreviousSelectedNode = selectedNode;
            }));
        }

        /// <summary>
        /// Does nothing until FillTree_ has found an active piece node. The new bold font takes the
        /// tree's font family and the given size.
        /// </summary>
        public void ApplyFontActivePieceNode_(int fontSize)
        {
            UseInvoke(new Action(() =>
            {
                if (ActivePieceNode != null)
                {
                    ActivePieceNode.NodeFont = new Font(treeView.Font.FontFamily, fontSize, FontStyle.Bold);
                    ActivePieceNode.Text = ActivePieceNode.Text;
                }
            }));
        }

        /// <summary>
        /// Invoke blocks the calling thread until f has run on the window thread. When already on
        /// that thread, f runs inline.
        /// </summary>
        private void UseInvoke(Action f)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(f);
                return;
            }

            f();
        }

        private void HandleTreeViewClick(object sender, EventArgs e)
        {
            // The TreeView raises Click with MouseEventArgs, which carry the button and position
            // used below.
            var mouseEvent = (MouseEventArgs)e;

            if (mouseEvent.Button == MouseButtons.Right)
            {
                // Find the node that was clicked
                TreeNode clickedNode = treeView.GetNodeAt(mouseEvent.X, mouseEvent.Y);
                // Selecting the node under the cursor raises AfterSelect. A click on empty space
                // gives null, which clears the selection.
                treeView.SelectedNode = clickedNode;

                if (clickedNode == null)
                {
                    return;
                }

                TreeNodeObj treeNodeObj = (TreeNodeObj)clickedNode.Tag;
                bool IsPiece = treeNodeObj.Type == TreeNodeObj.TreeNodeType.Piece;
                bool IsPieceTemplate = treeNodeObj.Type == TreeNodeObj.TreeNodeType.PieceTemplate;

                if (!IsPiece && !IsPieceTemplate)
                {
                    return;
                }

                // Only collapsed piece or template nodes get the open menu.
                if (clickedNode.IsExpanded)
                {
                    return;
                }

                CreateContextMenuForNode(clickedNode, IsPieceTemplate);
            }
        }

        /// <summary>
        /// Builds a new single-item menu on each qualifying right-click. OnChangePieceMenuDisplayed
        /// reports true now and false when the menu closes.
        /// </summary>
        private void CreateContextMenuForNode(TreeNode node, bool isPieceTemplate)
        {
            ContextMenuStrip contextMenu = new ContextMenuStrip();

            var openPieceLabel = LangModel.OpenPieceLangModel.ContextualOptionPiece;
            if (isPieceTemplate)
            {
                openPieceLabel = LangModel.OpenPieceLangModel.ContextualOptionPieceTemplate;
            }

            contextMenu.Items.Add(openPieceLabel);

            // Link the ItemClicked event
            contextMenu.ItemClicked += HandleOpenPieceClick;

            //Link the Closed event
            contextMenu.Closed += HandleContextMenuClosed;

            // Attach the ContextMenuStrip to the node
            node.ContextMenuStrip = contextMenu;

            //Block Change of piece
            OnChangePieceMenuDisplayed?.Invoke(node, true);
        }

        private void HandleContextMenuClosed(object sender, EventArgs e)
        {
            //UnBlock Change of piece
            OnChangePieceMenuDisplayed?.Invoke(sender, false);
        }

        /// <summary>
        /// Relies on the selection set by the right-click. A context without a workspace, project
        /// or piece name shows the error and opens nothing.
        /// </summary>
        private void HandleOpenPieceClick(object sender, ToolStripItemClickedEventArgs e)
        {
            Context context = GetSelectedContext();
            var pieceTemplate = ((TreeNodeObj)treeView.SelectedNode.Tag).Type == TreeNodeObj.TreeNodeType.PieceTemplate;
            if (context.Workspace == null || context.ProjectName == null || context.PieceName == null)
            {
                ShowOpenPieceError(context.PieceName, pieceTemplate);
                return;
            }

            string workspacePath = Logic.ActiveReportWorkbook.Context.Ctx.WorkspaceFullPath;
            SimpleMessage notifyMessage = new SimpleMessage();

            var openingPieceLabel = string.Format(LangModel.OpenPieceLangModel.OpeningPieceLabel, context.PieceName);

            if (pieceTemplate)
            {
                openingPieceLabel = string.Format(LangModel.OpenPieceLangModel.OpeningPieceTemplateLabel, context.PieceName);
            }

            SimpleMessageLangModel langMessage = new SimpleMessageLangModel()
            {
                Title = LangModel.OpenPieceLangModel.LongOperationLabel,
                Message = openingPieceLabel
            };
            notifyMessage.SetLangModel(langMessage);

            // The menu is disposed and the selection cleared before the checks below, so the node
            // must be right-clicked again to get a new menu.
            treeView.SelectedNode.ContextMenuStrip.Dispose();
            treeView.SelectedNode = null;

            bool isDataLoopConnected;
            try
            {
                isDataLoopConnected = Logic.IsDataLoopConnected(workspacePath, context.ProjectName);
            }
            catch (Exception)
            {
                ShowOpenPieceError(context.PieceName, pieceTemplate);
                return;
            }

            // When the project's data loop is connected, a warning of message, reason and
            // suggestion is shown, and nothing is opened.
            if (isDataLoopConnected)
            {
                string cannotOpenPieceMessage = string.Format(LangModel.OpenPieceLangModel.CannotOpenPieceLabel, context.PieceName);

                if (pieceTemplate)
                {
                    cannotOpenPieceMessage = string.Format(LangModel.OpenPieceLangModel.CannotOpenPieceTemplateLabel, context.PieceName);
                }

                string reasonCannotOpen = LangModel.OpenPieceLangModel.CannotOpenReasonLabel;
                string suggestion = LangModel.OpenPieceLangModel.CannotOpenPieceSuggestionLabel;

                if (pieceTemplate)
                {
                    suggestion = LangModel.OpenPieceLangModel.CannotOpenPieceTemplateSuggestionLabel;
                }

                PolyMessageBox messageWarning = new PolyMessageBox();
                messageWarning.Show(cannotOpenPieceMessage + " " + reasonCannotOpen + " " + suggestion, LangModel.MessageTitleWindow);
                return;
            }

            // The progress message stays on screen while the open call runs, and is closed whether
            // the call succeeds or fails.
            Cursor.Current = Cursors.WaitCursor;
            notifyMessage.Show();
            try
            {
                Logic.OpenPieceInPolyWorks(workspacePath, context.ProjectName, context.PieceName, pieceTemplate);
            }
            catch (Exception)
            {
                notifyMessage?.Close();
                ShowOpenPieceError(context.PieceName, pieceTemplate);
            }
            notifyMessage?.Close();
        }

        /// <summary>
        /// The message and the suggestion are joined with a space. A piece name that was missing
        /// from the context is formatted as empty text.
        /// </summary>
        private void ShowOpenPieceError(string pieceName, bool isPieceTemplate)
        {
            string errorMessage = string.Format(LangModel.OpenPieceLangModel.ErrorOpenPieceLabel, pieceName);

            if (isPieceTemplate)
            {
                errorMessage = string.Format(LangModel.OpenPieceLangModel.ErrorOpenPieceTemplateLabel, pieceName);
            }

            string suggestion = LangModel.OpenPieceLangModel.ErrorOpenPieceLabelSuggestion;

            if (isPieceTemplate)
            {
                suggestion = LangModel.OpenPieceLangModel.ErrorOpenPieceTemplateLabelSuggestion;
            }

            PolyMessageBox messageWarning = new PolyMessageBox();
            messageWarning.Show(errorMessage + " " + suggestion, LangModel.MessageTitleWindow);
        }
    }
}
