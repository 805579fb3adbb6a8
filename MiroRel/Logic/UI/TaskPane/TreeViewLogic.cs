/*
 * Builds and lazily expands a navigation tree over the data source's workspaces, projects, pieces,
 * piece templates, control views, measurement objects and report items. CreateTree returns only a
 * root, plus a graph of generators that says which loader produces each level, and new nodes start
 * with a single Loading placeholder child. ExpandNode replaces that placeholder by running each
 * next generator of the node's own generator with the node's Id and the caller's Context. It then
 * tags each new child with the generator that produced it, so the next expansion continues down
 * the graph. The loaders catch their exceptions and either add an error node or log the failure,
 * so a level comes back empty or partial.
 */
using IMOpenAPI;
using LanroVel.Inspector;
using PWInspector.Common.Models;
using MiroRel.Logic.Core;
using MiroRel.Logic.UI.Properties;
using MiroRel.Logic.Util;
using MiroRel.Polyworks;
using MiroRel.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace MiroRel.Logic.UI.TaskPane
{
    public class TreeViewLogic : LogicBase
    {
        /// <summary>
        /// Supplies the localized names for folders, loading placeholders and error nodes; the node
        /// builders below read it.
        /// </summary>
        PolyworksTaskPanelLangModel LangModel { get; set; }

        /// <summary>
        /// Leaves LangModel unset; SetLangModel can supply it, and the node builders dereference
        /// it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public TreeViewLogic()
        {
        }

        /// <summary>
        /// Both workbook constructors create a default language model, which SetLangModel can
        /// replace later.
        /// </summary>
        public TreeViewLogic(IReportWorkbook wb) : base(wb)
        {
            LangModel = new PolyworksTaskPanelLangModel();
        }

        public TreeViewLogic(IReportWorkbook wb, IReportWorkbook active) : base(wb, active)
        {
            LangModel = new PolyworksTaskPanelLangModel();
        }


        public void SetLangModel(PolyworksTaskPanelLangModel langModel)
        {
            LangModel = langModel;
        }

        /// <summary>
        /// Both Error and RestError count as error nodes; ExpandNode uses this to give error nodes
        /// no Loading placeholder, so they cannot be expanded further.
        /// </summary>
        public bool IsErrorNode(TreeNodeObj.TreeNodeType type)
        {
            switch (type)
            {
                case TreeNodeObj.TreeNodeType.Error:
                    return true;
                case TreeNodeObj.TreeNodeType.RestError:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Expands a node once: the loaders run only while the first child is the Loading
        /// placeholder, and the result replaces that placeholder, so a second call on an expanded
        /// node does nothing. A node with null or empty Children is left untouched.
        /// </summary>
        public async Task ExpandNode(TreeNodeObj node, Context ctx)
        {
            var newNodes = new List<TreeNodeObj>();

            if (node.Children != null && node.Children.Count > 0 &&
                node.Children[0].Type == TreeNodeObj.TreeNodeType.Loading)
            {
                // A placeholder node with no Generator still ends up with an empty child list,
                // because the assignment after this block runs either way.
                if (node.Generator != null)
                {
                    var nodeGenerator = node.Generator;

                    // Runs the next generators in list order and appends their results one after
                    // another; for a project this puts the pieces before the piece-template
                    // folder.
                    foreach (var generator in nodeGenerator.NextGenerators)
                    {
                        // The parent's Id becomes the loader's first argument; for example, a
                        // FeatureType node whose Id is a schema type passes that type to
                        // GetFeatureElements.
                        var list = await generator.GetChildren(node.Id, ctx);
                        foreach (var n in list)
                        {
                            // Recording the generator on the child lets the child's own expansion
                            // find the next level.
                            n.Generator = generator;
                            // Any Children a loader set are overwritten here. A child whose
                            // generator has further generators gets a fresh placeholder, while
                            // leaves and error nodes get an empty list, so control views end as
                            // leaves even though GetControlViews gives them placeholders.
                            if (generator.NextGenerators != null && generator.NextGenerators.Count > 0 &&
                                !IsErrorNode(n.Type))
                                n.Children = CreateLoadingNodes();
                            else
                                n.Children = new List<TreeNodeObj>();

                            newNodes.Add(n);
                        }
                    }
                }

                node.Children = newNodes;
            }
        }

        /// <summary>
        /// Builds only the root and lets the generator graph define each level; dataSource becomes
        /// the root's display name while its Id is fixed.
        /// </summary>
        public TreeNodeObj CreateTree(string dataSource)
        {
            // Each generator pairs a loader (GetChildren) with the generators for the level
            // beneath the nodes it returns; the root generator has no loader and only names the
            // workspace level.
            var dataSourceGenerator = new TreeNodeGenerator();
            var workspaceGenerator = new TreeNodeGenerator();
            var projectGenerator = new TreeNodeGenerator();
            var pieceGenerator = new TreeNodeGenerator();
            var pieceTemplateFolderGenerator = new TreeNodeGenerator();
            var pieceTemplateGenerator = new TreeNodeGenerator();
            var allControlsFolderGenerator = new TreeNodeGenerator();
            var controlViewFolderGenerator = new TreeNodeGenerator();
            var controlViewGenerator = new TreeNodeGenerator();
            var featureObjectFolderGenerator = new TreeNodeGenerator();
            var featureGenerator = new TreeNodeGenerator();
            var featureElementGenerator = new TreeNodeGenerator();
            var reportItemFolderGenerator = new TreeNodeGenerator();
            var reportItemGenerator = new TreeNodeGenerator();

            workspaceGenerator.GetChildren = GetWorkspaces;
            projectGenerator.GetChildren = GetProjects;
            pieceGenerator.GetChildren = GetPieces;
            pieceTemplateFolderGenerator.GetChildren = GetPieceTemplateFolder;
            pieceTemplateGenerator.GetChildren = GetPieceTemplateItems;
            controlViewFolderGenerator.GetChildren = GetControlViewFolder;
            controlViewGenerator.GetChildren = GetControlViews;
            featureObjectFolderGenerator.GetChildren = GetObjectsFolder;
            featureGenerator.GetChildren = GetFeatures;
            featureElementGenerator.GetChildren = GetFeatureElements;
            allControlsFolderGenerator.GetChildren = GetAllControlsFolder;
            reportItemFolderGenerator.GetChildren = GetReportItemsFolder;
            reportItemGenerator.GetChildren = GetReportItemsItems;

            // Resulting shape: root, workspaces, projects, then pieces and a piece-template
            // folder. Pieces and piece templates share the same three folder generators, so both
            // get control-view, object and report-item folders.
            dataSourceGenerator.NextGenerators = new List<TreeNodeGenerator>
                {workspaceGenerator};
            workspaceGenerator.NextGenerators = new List<TreeNodeGenerator>
                {projectGenerator}; //WorkspaceNode generators
            projectGenerator.NextGenerators = new List<TreeNodeGenerator>
                {pieceGenerator, pieceTemplateFolderGenerator}; //ProjectNode generators
            pieceGenerator.NextGenerators = new List<TreeNodeGenerator>
            {
                controlViewFolderGenerator, featureObjectFolderGenerator, reportItemFolderGenerator
            };
            pieceTemplateFolderGenerator.NextGenerators =
                new List<TreeNodeGenerator> {pieceTemplateGenerator}; //PieceTemplateNode generators
            pieceTemplateGenerator.NextGenerators = new List<TreeNodeGenerator>
                {controlViewFolderGenerator, featureObjectFolderGenerator, reportItemFolderGenerator};
            // The control-view folder yields the all-controls node first, then one node per
            // control view; both are leaves because neither generator has next generators.
            controlViewFolderGenerator.NextGenerators = new List<TreeNodeGenerator>
                {allControlsFolderGenerator, controlViewGenerator}; //ControlViewNode generators
            // Object folder, then feature-type groups, then the feature elements of each type.
            featureObjectFolderGenerator.NextGenerators = new List<TreeNodeGenerator>
                {featureGenerator};
            featureGenerator.NextGenerators = new List<TreeNodeGenerator>
                {featureElementGenerator}; //featuresGenerators
            reportItemFolderGenerator.NextGenerators = new List<TreeNodeGenerator>
                {reportItemGenerator}; //ReportItemNode generators

            // The placeholder makes the first ExpandNode call load the workspaces; the root Id is
            // passed to GetWorkspaces, which does not use it.
            return new TreeNodeObj
            {
                Id = "Polyworks",
                Name = dataSource,
                Type = TreeNodeObj.TreeNodeType.DataSource,
                Generator = dataSourceGenerator,
                Children = CreateLoadingNodes()
            };
        }

        /// <summary>
        /// Lists, as Feature nodes, the measurement objects whose schema type equals type, which is
        /// the Id of the FeatureType node being expanded.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetFeatureElements(string type, Context context)
        {
            var qfilter = new QueryFilters();
            var qfields = new QueryFields();
            var newNodes = new List<TreeNodeObj>();
            try
            {
                // Workspace, project and piece come from the context, not from the parent node, so
                // the results depend on which piece the caller's context names.
                var objs = await DataSource.GetMeasurementObjects(context.Workspace, context.Project, context.Piece,
                    qfilter.BySchemaType(type), qfields.SelectedFields(new List<string> { "Id,Name,schemaType,SchemaTypeHierarchy" }));
                foreach (var obj in objs)
                {
                    var node = new TreeNodeObj();
                    node.Id = obj.Id;
                    node.Name = obj.Name;
                    node.Type = TreeNodeObj.TreeNodeType.Feature;
                    newNodes.Add(node);
                }
                // An empty result is turned into an exception so that it goes through the same
                // handler, where it is logged and an empty list is returned.
                if (newNodes.Count == 0)
                {
                    throw new Exception();
                }
                return newNodes;
            }
            catch (Exception ex)
            {
                // A RestException adds one error node to whatever was collected; any other
                // exception is logged and the partial list is returned.
                return AddDefaultNodeError("Error GetFeatureElements standard exception", ex, newNodes);
            }
        }
        /// <summary>
        /// Turns each report item of the context's piece into a node that carries the item as
        /// Value. Snapshots and tables get their own node types; any other item keeps TreeNodeObj's
        /// default Type and Name.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetReportItemsItems(string snapshotName, Context ctx)
        {
            var newNodes = new List<TreeNodeObj>();

            try
            {
                var reportItems = await DataSource.GetReportItems(ctx.Workspace, ctx.Project, ctx.Piece);

                foreach (var reportItem in reportItems)
                {
                    var node = new TreeNodeObj();
                    node.Id = reportItem.Id;

                    node.Value = reportItem;
                    if (reportItem is ReportItemSnapshot reportItemSnapshot)
                    {
                        node.Name = reportItemSnapshot.Name;
                        node.Type = TreeNodeObj.TreeNodeType.ReportItemSnapshot;
                    }
                    else if (reportItem is ReportItemTable reportItemTable)
                    {
                        node.Name = reportItemTable.Name;
                        node.Type = TreeNodeObj.TreeNodeType.ReportItemTable;
                    }
                    newNodes.Add(node);
                }
                // As with feature elements, an empty result is logged through the exception
                // handler and yields an empty level.
                if (newNodes.Count == 0)
                {
                    throw new Exception();
                }
                return newNodes;
            }
            catch (Exception ex)
            {
                return AddDefaultNodeError("Error getting report items standard exception", ex, newNodes);
            }
        }

        /// <summary>
        /// Wraps the synchronous builder in Task.Run so that it fits the generator's async
        /// signature.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetAllControlsFolder(string controlviewname, Context ctx)
        {
            return await Task.Run(() =>
            {
                return GetAllControlsFolder_(controlviewname, ctx);
            });
        }
        /// <summary>
        /// Returns one Inspector node whose Id is the Id of the parent control-view folder, which
        /// GetControlViewFolder fixes as ControlViewFolder.
        /// </summary>
        private List<TreeNodeObj> GetAllControlsFolder_(string controlviewname, Context ctx)
        {
            return new List<TreeNodeObj>
            {
                new TreeNodeObj
                {
                    Id = controlviewname,
                    Name = LangModel.TreeViewNode_AllControls,
                    Type = TreeNodeObj.TreeNodeType.Inspector
                }
            };
        }

        /// <summary>
        /// Groups all measurement objects of the context's piece by schema type and returns one
        /// FeatureType node per group, named in the UI language; expanding such a node lists the
        /// group's objects through GetFeatureElements.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetFeatures(string pieceName, Context context)
        {
            var newNodes = new List<TreeNodeObj>();
            var qfields = new QueryFields();
            try
            {
                var objs = await DataSource.GetMeasurementObjects(context.Workspace, context.Project, context.Piece, null, qfields.SelectedFields(new List<string> { "Name,schemaType,SchemaTypeHierarchy" }));
                var listSchemaTypeFeature = new List<FeaturesPerSchemaTypeHierarchy>();
                var exist = false;
                var i = 0;
                foreach (var obj in objs)
                {
                    exist = false;
                    i = 0;
                    while (!exist && i<listSchemaTypeFeature.Count)
                    {
                        // The grouping key is the third entry from the end of SchemaTypeHierarchy:
                        // for a hierarchy of five entries, Count - 3 = 2 selects index 2. The
                        // linear search keeps the groups in first-seen order.
                        if (listSchemaTypeFeature[i].Type == obj.SchemaTypeHierarchy[obj.SchemaTypeHierarchy.Count - 3])
                        {
                            listSchemaTypeFeature[i].ListObjects.Add(obj);
                            exist = true;
                        }
                        i++;
                    }
                    if (!exist)
                    {
                        listSchemaTypeFeature.Add(new FeaturesPerSchemaTypeHierarchy(obj.SchemaTypeHierarchy[obj.SchemaTypeHierarchy.Count - 3], obj));
                    }
                }
                // Only groups whose type appears in AllObjects.GetList become nodes, and they
                // follow that list's order; other types are dropped.
                foreach (var sortedSch in SortedSchema(listSchemaTypeFeature))
                {
                    var node = new TreeNodeObj();
                    node.Id = sortedSch.Type;
                    node.Name = GetObjectNodeString(sortedSch.Type);
                    node.Type = TreeNodeObj.TreeNodeType.FeatureType;
                    newNodes.Add(node);
                }

                // The check is on the groups, not the nodes, so objects whose types were all
                // dropped by the sort give an empty list without logging.
                if (listSchemaTypeFeature.Count == 0)
                {
                    throw new Exception();
                }

                listSchemaTypeFeature = null;

                return newNodes;
            }
            catch (Exception ex)
            {
                return AddDefaultNodeError("Error getting features standard exception", ex, newNodes);
            }
        }

        /// <summary>
        /// Orders the groups by their position in AllObjects.GetList: for a list (X, Y, Z) and
        /// groups (Z, X, W), the result is (X, Z), with W left out.
        /// </summary>
        private List<FeaturesPerSchemaTypeHierarchy> SortedSchema(List<FeaturesPerSchemaTypeHierarchy> oldSchema)
        {
            List<FeaturesPerSchemaTypeHierarchy> sortedSchema = new List<FeaturesPerSchemaTypeHierarchy>();
            List<string> allObjectsList = AllObjects.GetList();
            for (int i = 0; i < allObjectsList.Count; i++)
            {
                for (int j = 0; j < oldSchema.Count; j++)
                {
                    if (allObjectsList[i] == oldSchema[j].Type)
                    {
                        sortedSchema.Add(oldSchema[j]);
                        break;
                    }
                }
            }

            return sortedSchema;
        }

        /// <summary>
        /// Maps known schema types to localized folder names; any other type is shown by its raw
        /// name.
        /// </summary>
        private string GetObjectNodeString(string objectType)
        {
            switch (objectType)
            {
                case "CrossSection": return LangModel.TreeViewNode_CrossSections;
                case "Airfoil": return LangModel.TreeViewNode_Airfoils;
                case "FlushGap": return LangModel.TreeViewNode_FlushGap;
                case "Profile": return LangModel.TreeViewNode_Profile;
                case "Feature": return LangModel.TreeViewNode_Features;
                case "CustomMeasurement": return LangModel.TreeViewNode_CustomMeasurements;
                case "ComparisonPoint": return LangModel.TreeViewNode_ComparisonPoints;
                case "Caliper": return LangModel.TreeViewNode_Calipers;
                default: return objectType;
            }
        }

        /// <summary>
        /// Lists the control views of the context's piece. A RestException is dropped silently and
        /// other exceptions are logged; in both cases the nodes collected so far are returned.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetControlViews(string pieceName, Context context)
        {
            var newNodes = new List<TreeNodeObj>();

            try
            {
                var controlViews = await DataSource.GetControlViews(context.Workspace, context.Project, context.Piece, null, null);
                foreach (var controlView in controlViews)
                {
                    var node = new TreeNodeObj();
                    node.Id = controlView.Id;
                    node.Name = controlView.Name;
                    node.Type = TreeNodeObj.TreeNodeType.ControlView;
                    node.Children = CreateLoadingNodes();
                    newNodes.Add(node);
                }

                return newNodes;
            }
            catch (RestException)
            {
                return newNodes;
            }
            catch (Exception ex)
            {
                Log.LogEntry("Error getting controlviews standard exception", ex);
                return newNodes;
            }
        }

        private async Task<List<TreeNodeObj>> GetControlViewFolder(string pieceName, Context context)
        {
            // Task.Delay(0) completes at once, so no remote work is done and the folder is shown
            // whether or not control views exist.
            var loadingChildren = CreateLoadingNodes();
            await Task.Delay(0);
            return new List<TreeNodeObj>
            {
                new TreeNodeObj
                {
                    Id = "ControlViewFolder",
                    Name = LangModel.TreeViewNode_ControlViews,
                    Type = TreeNodeObj.TreeNodeType.ControlViewFolder,
                    Children = loadingChildren,
                }
            };
        }

        private async Task<List<TreeNodeObj>> GetObjectsFolder(string pieceName, Context context)
        {
            var loadingChildren = CreateLoadingNodes();
            await Task.Delay(0);
            // Fetches all measurement objects only to test for at least one; the folder appears
            // only then, and a failed fetch hides it.
            var retVal = await AsyncGetFeatures(context.Workspace, context.Project, context.Piece);
            if (retVal)
                return new List<TreeNodeObj>
                {
                    new TreeNodeObj
                    {
                        // The folder is typed FeatureType, like the groups under it; its Id is
                        // passed to GetFeatures, which does not use it.
                        Id = "ObjectFolder",
                        Name = LangModel.TreeViewNode_Objects,
                        Type = TreeNodeObj.TreeNodeType.FeatureType,
                        Children = loadingChildren,
                    }
                };
            else
                return new List<TreeNodeObj>();
        }

        private async Task<List<TreeNodeObj>> GetReportItemsFolder(string pieceName, Context context)
        {
            await Task.Delay(0);
            // Uses the same test as the objects folder: the report-items folder is shown only when
            // the piece has at least one report item.
            var retVal = await AsyncGetReportItems(context.Workspace, context.Project, context.Piece);
            if (retVal)
                return new List<TreeNodeObj>
                {
                    new TreeNodeObj
                    {
                        Id = "ReportItems",
                        Name = LangModel.TreeViewNode_ReportItems,
                        Type = TreeNodeObj.TreeNodeType.ReportSnapshotFolder,
                        Children = CreateLoadingNodes(),
                    }
                };
            return new List<TreeNodeObj>();
        }

        /// <summary>
        /// Loads the project's piece templates only to decide whether to show the folder; the list
        /// is discarded and loaded again on expansion. A REST failure yields an error node, so the
        /// count is nonzero and the folder is still shown.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetPieceTemplateFolder(string id, Context ctx)
        {
            var templateNodes = await GetPieceTemplateItems("", ctx);
            if (templateNodes.Count == 0)
                return new List<TreeNodeObj>();

            var loadingChildren = CreateLoadingNodes();
            return new List<TreeNodeObj>
            {
                new TreeNodeObj
                {
                    Id = "PieceTemplateFolder",
                    Name = LangModel.TreeViewNode_PieceTemplate,
                    Type = TreeNodeObj.TreeNodeType.PieceTemplateFolder,
                    Children = loadingChildren,
                }
            };
        }

        /// <summary>
        /// Reads the templates for the context's workspace and project; the projectName argument
        /// does not select them. Each node keeps its template as Value.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetPieceTemplateItems(string projectName, Context context)
        {
            var newNodes = new List<TreeNodeObj>();

            try
            {
                var pieceTemplates = await DataSource.GetPieceTemplates(context.Workspace, context.Project);

                foreach (var pieceTemplate in pieceTemplates)
                {
                    var node = new TreeNodeObj();
                    node.Id = pieceTemplate.Id;
                    node.Name = pieceTemplate.Name;
                    node.Type = TreeNodeObj.TreeNodeType.PieceTemplate;
                    node.Value = pieceTemplate;
                    node.Children = CreateLoadingNodes();
                    newNodes.Add(node);
                }
                return newNodes;
            }
            catch (Exception ex)
            {
                return AddDefaultNodeError("Error getting piece templates standard exception", ex, newNodes);
            }
        }

        /// <summary>
        /// Public loader for the piece level; the pieces are ordered newest first by DateTime and
        /// each node keeps its piece as Value.
        /// </summary>
        public async Task<List<TreeNodeObj>> GetPieces(string projectName, Context context)
        {
            try
            {
                var pieces = await DataSource.GetPieces(context.Workspace, context.Project, null, null);
                // Sets the workbook's out-of-range flag when the project holds 1000 or more pieces
                // (999 clears it, 1000 sets it); any exception from this assignment is ignored, so
                // the list is still returned.
                try
                {
                    ActiveReportWorkbook.PiecesOutOfRange = pieces.Count >= 1000;
                }
                catch { }
                return pieces.OrderByDescending(e => e.DateTime).Select(p => new TreeNodeObj
                {
                    Id = p.Id,
                    Name = p.PieceName,
                    Type = TreeNodeObj.TreeNodeType.Piece,
                    Value = p,
                    Children = CreateLoadingNodes()
                }).ToList();
            }
            catch (Exception ex)
            {
                // Unlike the other loaders, every failure here, REST ones included, is only logged
                // and gives an empty level with no error node.
                Log.LogEntry("Error getting pieces standard exception", ex);
                return new List<TreeNodeObj>();
            }
        }

        /// <summary>
        /// Lists the active projects of the context's workspace; the name argument is not used in
        /// the query.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetProjects(string name, Context context)
        {
            var newNodes = new List<TreeNodeObj>();

            try
            {
                var projects = await DataSource.GetActiveProjects(context.Workspace, null, null);
                foreach (var proj in projects)
                {
                    var node = new TreeNodeObj();
                    node.Id = proj.Id;
                    node.Name = proj.Name;
                    node.Type = TreeNodeObj.TreeNodeType.Project;
                    node.Value = proj;
                    node.Children = CreateLoadingNodes();
                    newNodes.Add(node);
                }
                return newNodes;
            }
            catch (Exception ex)
            {
                return AddDefaultNodeError("Error getting projects standard exception", ex, newNodes);
            }
        }

        /// <summary>
        /// Lists all workspaces; this is the first level loaded under the root.
        /// </summary>
        private async Task<List<TreeNodeObj>> GetWorkspaces(string id, Context ctx)
        {
            var newNodes = new List<TreeNodeObj>();

            try
            {
                var workspaces = await DataSource.GetWorkspaces(null, null);
                foreach (var ws in workspaces)
                {
                    TreeNodeObj node = new TreeNodeObj();
                    node.Id = ws.Id;
                    node.Name = ws.Name;
                    node.Type = TreeNodeObj.TreeNodeType.Workspace;
                    node.Children = CreateLoadingNodes();
                    newNodes.Add(node);
                }
                return newNodes;
            }
            catch (Exception ex)
            {
                return AddDefaultNodeError("Error getting workspaces standard exception", ex, newNodes);
            }
        }

        /// <summary>
        /// Makes the same workspace request but discards the result; a caller learns of a failed
        /// request only from the rethrown exception, since nothing is returned.
        /// </summary>
        public async Task GetStableWorkspace()
        {
            try
            {
                await DataSource.GetWorkspaces(null, null);

            }
            catch (RestException exc)
            {
                throw exc;
            }
            catch (Exception exc)
            {
                throw exc; 
            }
        }


        /// <summary>
        /// Returns true only when the fetch succeeds with at least one object; an empty result and
        /// any exception both give false.
        /// </summary>
        private async Task<bool> AsyncGetFeatures(string workspace, string project, string piece)
        {
            try
            {
                var features = await DataSource.GetMeasurementObjects(workspace, project, piece, null, null);
                if (features.Count > 0)
                    return true;
            }
            catch (Exception) { return false; }
            return false;
        }

        /// <summary>
        /// Same rule for report items: true only for a successful, non-empty fetch.
        /// </summary>
        private async Task<bool> AsyncGetReportItems(string workspace, string project, string piece)
        {
            try
            {
                var data = await DataSource.GetReportItems(workspace, project, piece);
                if (data.Count > 0)
                    return true;
            }
            catch (Exception) { return false; }
            return false;
        }

        /// <summary>
        /// Each call builds a new list and node, so nodes never share a placeholder; ExpandNode
        /// recognizes the placeholder by its Loading type, not by its Id.
        /// </summary>
        private List<TreeNodeObj> CreateLoadingNodes()
        {
            return new List<TreeNodeObj>
            {
                new TreeNodeObj
                {
                    Id = "0",
                    Type = TreeNodeObj.TreeNodeType.Loading,
                    Name = LangModel.LoadingTreeViewMessage
                }
            };
        }

        /// <summary>
        /// REST failures become a visible error node appended to nodes and are not logged; other
        /// failures are logged and add nothing. The same list is returned, so partial results
        /// survive.
        /// </summary>
        private List<TreeNodeObj> AddDefaultNodeError(string logMsg, Exception e, List<TreeNodeObj> nodes)
        {
            if (e is RestException restEx)
            {
                nodes.Add(CreateRestExceptionNode(restEx));
            }
            else
            {
                Log.LogEntry(logMsg, e);
            }

            return nodes;
        }

        /// <summary>
        /// DataSource decides whether the REST error reflects an unstable state. If so, the node is
        /// a RestError with the localized error text as Name and the edit-mode message as Value;
        /// otherwise it is built from the RestAPIError string.
        /// </summary>
        private TreeNodeObj CreateRestExceptionNode(RestException ex)
        {
            var isUnstableState = GetRestAPIMsg(ex, out var tooltipMsg);
            return isUnstableState
                ? new TreeNodeObj
                {
                    Name = LangModel.ErrorTreeViewMessage,
                    Value = LangModel.InspectorEditModeMessage,
                    Type = TreeNodeObj.TreeNodeType.RestError
                }
                : new TreeNodeObj("RestAPIError");
        }

        bool GetRestAPIMsg(RestException ex, out string tooltipMsg)
        {
            return DataSource.IsUnstableStateException(ex, out tooltipMsg);
        }

        /// <summary>
        /// This method and OpenPieceInPolyWorks pass straight through to DataSource.
        /// </summary>
        public bool IsDataLoopConnected(string workspaceFullPath, string projectName)
        {
            return DataSource.IsDataLoopConnected(workspaceFullPath, projectName);
        }

        public void OpenPieceInPolyWorks(string workspaceFullPath, string projectName, string pieceName, bool isPieceTemplate = false)
        {
            DataSource.OpenPieceCOM(workspaceFullPath, projectName, pieceName, isPieceTemplate);
        }
    }
}
