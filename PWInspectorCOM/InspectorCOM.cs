using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using IMWorkspaceManagerLib;
using PWInspectorCOM.Factory;
using PWInspectorCOM.Util;

#pragma warning disable 1591 // Disable missing xmldoc
namespace PWInspectorCOM
{
    /// <summary>
    /// Class InspectorCOM
    /// Implements the <see cref="PWInspectorCOM.IInspectorCOM" />
    /// </summary>
    /// <seealso cref="PWInspectorCOM.IInspectorCOM" />
    public class InspectorCOM : IInspectorCOM, IDisposable
    {
        /// <summary>
        /// Gets or sets the workspace manager.
        /// </summary>
        /// <value>The workspace manager.</value>
        public IAllManagers LocalWorkspaceManager { get; set; }
        /// <summary>
        /// Gets or sets the custom iminspect.
        /// </summary>
        /// <value>The custom iminspect.</value>
        public ICustomIMInspect CustomIMInspect { get; set; }
        /// <summary>
        /// Gets or sets the SDK capabilities.
        /// </summary>
        /// <value>The SDK capabilities.</value>
        public ISDKCapabilities SDKCapabilities { get; set; }

        /// <summary>
        /// Gets or sets the SDK activation.
        /// </summary>
        /// <value>The SDK activation.</value>
        public IActivation Activation { get; set; }

        /// <summary>
        ///     Gets or sets the last error MSG.
        /// </summary>
        /// <value>The last error MSG.</value>
        public string LastErrorMsg { get; set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="InspectorCOM" /> class.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public InspectorCOM()
        {
            // Production wiring creates real COM-backed objects. Activation comes from the
            // factory, so every public call runs inside its context.
            this.LocalWorkspaceManager = new WorkspaceManager();
            this.CustomIMInspect = new CustomIMInspect(this.LocalWorkspaceManager);
            this.Activation = ActivationFactory.Create();
            this.SDKCapabilities = new SDKCapabilities();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InspectorCOM"/> class.
        /// </summary>
        /// <param name="wksManager">The wks manager.</param>
        /// <param name="iminspect">The iminspect.</param>
        /// <param name="sdkcap">The sdkcap.</param>
        public InspectorCOM(IAllManagers wksManager, ICustomIMInspect iminspect, ISDKCapabilities sdkcap)
        {
            // The injectable constructor always uses DummyActivation, whatever the caller passes,
            // so WithContextDo wraps no real activation here.
            this.LocalWorkspaceManager = wksManager;
            this.CustomIMInspect = iminspect;
            this.Activation = new DummyActivation();
            this.SDKCapabilities = sdkcap;
        }

        /// <summary>
        ///     Disposes this instance.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void Dispose()
        {
            // No managed or unmanaged resources currenctly
        }

        /// <summary>
        /// Is Metrology suite available
        /// </summary>
        /// <returns></returns>
        public bool IsMetrologySuiteAvailable()
        {
            try
            {
                return this.SDKCapabilities.IsMetrologySuiteAvailable();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Is SDK Available
        /// </summary>
        /// <returns></returns>
        public bool IsSDKActivationAvailable()
        {
            try
            {
                return ActivationContext.IsActivationAvailable();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        ///     Start the RestAPI in all the instances, and return the list with the available ports
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public List<ReturnInstance> StartRESTServerInAllInstances()
        {
            try
            {
                // Every public entry point runs its private "_" counterpart inside
                // Activation.WithContextDo, so COM calls happen within the activation context.
                return this.Activation.WithContextDo(() => this.StartRESTServerInAllInstances_());
            }

            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        ///     Return the information for the repository of the specific ports for the Inspector instances
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public List<ReturnInstance> GetInspectorInstances(List<ReturnInstance> listInstances)
        {
            try
            {
                return this.Activation.WithContextDo(() => this.GetInspectorInstances_(listInstances));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Get Inspector and Reviewer instances
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Exception"></exception>
        public List<ReturnInstance> GetInspectorReviewerInstances()
        {
            try
            {
                return this.Activation.WithContextDo(() => this.GetInspectorReviewerInstances_());
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        ///     Determine if there is an instance of inspector 
        /// </summary>
        /// <param name="outWorkspace"></param>
        /// <param name="outProject"></param>
        /// <returns></returns>
        public bool GetInspectorInstance(out string outWorkspace, out string outProject)
        {
            string ws = null, proj = null;

            // The lambda cannot capture out parameters directly, so locals receive the values and
            // are copied out after the call.
            bool b = this.Activation.WithContextDo<bool>(() => this.GetInspectorInstance_(out ws, out proj)) ;

            outProject = proj;
            outWorkspace = ws;

            return b;
        }
        /// <summary>
        ///     First try to load a workspace and a project
        ///     It tries to load both a workspace without project and a workspace with projetc
        ///     This has been added for backwards compatibility with polyworks versions that only
        ///     support loading Workspace without project
        /// </summary>
        /// <returns></returns>
        public bool Startup()
        {
            string ws, proj;
            return this.GetInspectorInstance(out ws, out proj);
        }

        /// <summary>
        ///     On both modules change active piece sending a command to the workspace manager
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <param name="projectName"></param>
        /// <param name="pieceName"></param>
        /// <param name="isPieceTemplate"></param>
        /// <returns></returns>
        public bool SetActivePiece(string workspaceName, string projectName, string pieceName, bool isPieceTemplate = false)
        {
            return this.Activation.WithContextDo(() => this.SetActivePiece_(workspaceName, projectName, pieceName, isPieceTemplate));
        }

        /// <summary>
        ///     Save the current instance wit the specific workspace and projectName
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public bool Save(string workspaceName, string projectName)
        {
            return this.Activation.WithContextDo(() => this.Save_(workspaceName, projectName));
        }

        /// <summary>
        ///     Starts the RESTServer in the instance that match the workspace and the project names
        /// </summary>
        /// <param name="workspaceName"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public ReturnInstance StartRESTServerInInstance(string workspaceName, string projectName)
        {
            try
            {
                return this.Activation.WithContextDo(() => this.StartRESTServerInInstance_(workspaceName, projectName));
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        ///     Load a specific workspace and a specific project in an existing application
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public bool LoadProject(string workspace, string project, string piece)
        {
            return this.Activation.WithContextDo(() => this.LoadProject_(workspace, project, piece));
        }

        /// <summary>
        ///     Creat a new instance with a specific workspace and project
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="project"></param>
        /// <param name="piece"></param>
        /// <returns></returns>
        public bool LaunchInstance(string workspace, string project, string piece)
        {
            return this.Activation.WithContextDo(() => this.LaunchInstance_(workspace, project, piece));

        }

        /// <summary>
        ///     Return the workspace and proejct from an IM Instance that has been started previously
        ///     without the workspace and the project, need 2 arguments to determine the new Instance
        /// </summary>
        /// <param name="prevInstances"></param>
        /// <param name="curInstances"></param>
        /// <param name="workspace"></param>
        /// <param name="project"></param>
        public void GetNewInstanceValues(List<ReturnInstance> prevInstances, List<ReturnInstance> curInstances, out string workspace, out string project)
        {
            string workspaceTmp = null, projectTmp = null;
            // The lambda returns a dummy true only because WithContextDo needs a result type. The
            // real results travel through the captured locals.
            this.Activation.WithContextDo(() =>
            {
                this.GetNewInstanceValues_(prevInstances, curInstances, out workspaceTmp, out projectTmp);
                return true;
            });
            workspace = workspaceTmp;
            project = projectTmp;
        }

        /// <summary>
        ///     Update Combisnap file
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="project"></param>
        /// <param name="cvName"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public bool UpdateCVSnapShot(string workspace, string project, string cvName, string axisPose)
        {
            return this.Activation.WithContextDo(() => this.UpdateCVSnapShot_(workspace, project, cvName, axisPose));
        }

        /// <summary>
        /// Determine if the workspacefullpath/projectname is connected to dataloop
        /// </summary>
        /// <param name="workspaceFullPath"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public bool IsDataLoopConnected(string workspaceFullPath, string projectName)
        {
            return this.Activation.WithContextDo(() => this.IsDataLoopConnected_(workspaceFullPath, projectName));
        }
        /// <summary>
        /// Login into an workspacefullpath/projectname loaded with dataloop, using
        /// username and password
        /// </summary>
        /// <param name="workspaceFullPath"></param>
        /// <param name="projectName"></param>
        /// <param name="username"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        public bool LoginDataloop(string workspaceFullPath, string projectName, string username, string pass)
        {
            return this.Activation.WithContextDo(() => this.LoginDataloop_(workspaceFullPath, projectName, username, pass));
        }

        /// <summary>
        /// Logout from an workspacefullpath/projectname loaded with dataloop
        /// </summary>
        /// <param name="workspaceFullPath"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public bool LogoutDataloop(string workspaceFullPath, string projectName)
        {
            return this.Activation.WithContextDo(() => this.LogoutDataloop_(workspaceFullPath, projectName));
        }

        /// <summary>
        /// Create a new connection to dataloop
        /// </summary>
        /// <param name="name"></param>
        /// <param name="url"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool CreateDataloopConnection(string name, string url, string type)
        {
            return this.Activation.WithContextDo(() => this.CreateDataloopConnection_(name, url, type));
        }

        /// <summary>
        /// Create a new connection to dataloop
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ActiveDataloopConnection(string name)
        {
            return this.Activation.WithContextDo(() => this.ActiveDataloopConnection_(name));
        }

        /// <summary>
        /// Manage the especific polywork using dataloop, 
        /// option = 0 normal ( not started status)
        /// option = 1 opem
        /// option = 2 watch mode
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public bool ManagePolyworksUsingDataloop(string option)
        {
            return this.Activation.WithContextDo(() => this.ManagePolyworksUsingDataloop_(option));
        }

        /// <summary>
        ///     Update ReportItem snapshot file.
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="project"></param>
        /// <param name="reportItemSnapName"></param>
        /// <param name="axisPose"></param>
        /// <returns></returns>
        public bool UpdateReportItemSnapShot(string workspace, string project, string reportItemSnapName, string axisPose)
        {
            return this.Activation.WithContextDo(() => this.UpdateReportItemSnapShot_(workspace, project, reportItemSnapName, axisPose));
        }

        /// <summary>
        /// Open an specific project in Reviewer
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public bool OpenSpecificProjectInReviewer(string workspace, string project)
        {
            return this.Activation.WithContextDo(() => this.OpenSpecificProjectInReviewer_(workspace, project));
        }

        /// <summary>
        /// Creat a new instance with a specific workspace and project
        /// </summary>
        /// <param name="workspace"></param>
        /// <param name="project"></param>
        /// <param name="piece"></param>
        /// <returns></returns>
        public bool LaunchInNewInstance(string workspace, string project, string piece)
        {
            return this.Activation.WithContextDo(() => this.LaunchInNewInstance_(workspace, project, piece));
        }

        /// <summary>
        /// Load a config file
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public bool LoadConfig(string config)
        {
            return this.Activation.WithContextDo(() => this.LoadConfig_(config));
        }

        /// <summary>
        /// Restore the default config
        /// </summary>
        /// <returns></returns>
        public bool RestoreConfig()
        {
            return this.Activation.WithContextDo(() => this.RestoreConfig_());
        }

        /// <summary>
        /// Export the current config to a file
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public bool ExportConfig(string file)
        {
            return this.Activation.WithContextDo(() => this.ExportConfig_(file));
        }

        /// <summary>
        /// Get the current MSLanguage
        /// </summary>
        /// <returns></returns>
        public string GetMSLanguage()
        {
            return this.Activation.WithContextDo(() => this.GetMSLanguage_());
        }

        /// <summary>
        /// Starts a REST server on every running instance of the given module type. Only instances
        /// whose returned port text parses as an integer are kept; their Port is set from it.
        /// Failed or non-numeric starts are dropped silently, so the result can be shorter than the
        /// number of running instances.
        /// </summary>
        private List<ReturnInstance> StartInstances(EPWModuleTypes type)
        {
            List<ReturnInstance> listInstances = new List<ReturnInstance>();
            listInstances = this.GetInstances(type, listInstances);
            List<ReturnInstance> list = new List<ReturnInstance>();
            foreach (ReturnInstance item in listInstances)
            {
                int port = 0;
                if (this.StartRestApi(type, this.CustomIMInspect, item.WorkspaceName, item.ProjectName, out port))
                {
                    item.Port = port;
                    list.Add(item);
                }
            }

            return list;

        }
        private List<ReturnInstance> StartRESTServerInAllInstances_()
        {
            try
            {
                // The IMVIEW (reviewer) list is built first and the IMINSPECT list second, so
                // reviewer entries always come before inspector entries in the combined result.
                List<ReturnInstance> listReview = this.StartInstances(EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW);

                List<ReturnInstance> listInspect = this.StartInstances(EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT);
                List<ReturnInstance> list = new List<ReturnInstance>();
                list.AddRange(listReview);
                list.AddRange(listInspect);
                return list;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Appends instances of one module type to listInstances and returns that same list, so
        /// callers can chain several types into one result. If the manager reports no workspaces or
        /// no projects, the list comes back unchanged. A pair already in the list, compared by
        /// workspace and project, is never added twice, so chaining IMVIEW then IMINSPECT keeps the
        /// first-seen entry.
        /// </summary>
        private List<ReturnInstance> GetInstances(EPWModuleTypes type, List<ReturnInstance> listInstances)
        {
            try
            {
                Array runningWorkspaces;
                Array runningProjects;

                this.LocalWorkspaceManager.RunningModulesGet((int)type, out runningWorkspaces, out runningProjects);

                if (runningWorkspaces == null || runningProjects == null)
                {
                    return listInstances;
                }

                // The "as" casts give null if the COM arrays are not string arrays. The null check
                // above covers only the raw arrays, not these casts.
                string[] workspaces = runningWorkspaces as string[];
                string[] projects = runningProjects as string[];

                // ws and pr are the same size;
                List<string> dedupWorkspaces = this.RemoveDuplicates(workspaces);

                // Every deduplicated workspace is paired with every project rather than index by
                // index. Only pairs for which a live module of the requested type exists are kept,
                // which filters out the cross combinations that don't exist. With 2 workspaces and
                // 3 projects, that is 6 module lookups.
                foreach (string workspaceName in dedupWorkspaces)
                {
                    foreach (string project in projects)
                    {

                        object module = this.GetModule(type, this.LocalWorkspaceManager, workspaceName, project);

                        if (this.IsModuleType(type, this.CustomIMInspect, module))
                        {
                            if (!this.Exists(listInstances, new ReturnInstance(workspaceName, project, null, 0)))
                            {
                                // The version query goes through ComExecution's filter when
                                // needed, so a busy COM server does not fail the whole listing.
                                ComExecution comex = new ComExecution();
                                string version = comex.ExecuteWithFilterIfNeeded(() =>
                                {
                                    return this.CustomIMInspect.GetVersion(module, workspaceName, project);
                                });
                                listInstances.Add(new ReturnInstance(workspaceName, project, null, 0) { SourceVersion = version });
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return listInstances;
        }

        private List<ReturnInstance> GetInspectorInstances_(List<ReturnInstance> listInstances)
        {
            return this.GetInstances(EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT, listInstances);
        }

        private List<ReturnInstance> GetInspectorReviewerInstances_()
        {
            List<ReturnInstance> listReviewInstances = new List<ReturnInstance>();
            // Reviewer instances are collected first, then inspector instances, into one list. A
            // pair seen as a reviewer is not added again as an inspector.
            listReviewInstances = this.GetInstances(EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW, listReviewInstances);
            listReviewInstances = this.GetInstances(EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT, listReviewInstances);
            return listReviewInstances;
        }


        /// <summary>
        /// Two instances are the same when both the project name and the workspace name match
        /// exactly. The comparison is ordinal and case-sensitive. Port and version are ignored.
        /// </summary>
        private bool Exists(List<ReturnInstance> items, ReturnInstance item)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ProjectName == item.ProjectName && items[i].WorkspaceName == item.WorkspaceName)
                {
                    return true;
                }
            }
            return false;
        }

        private bool Exists(List<string> items, string item)
        {

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] == item)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the first occurrence of each string and its original order. Cost is quadratic,
        /// which is fine for the handful of running workspaces.
        /// </summary>
        private List<string> RemoveDuplicates(string[] items)
        {
            List<string> uniqueItems = new List<string>();
            foreach (string item in items)
            {
                if (!this.Exists(uniqueItems, item))
                {
                    uniqueItems.Add(item);
                }
            }
            return uniqueItems;
        }

        /// <summary>
        /// Reports only the first inspector instance found. Any failure is written to the console
        /// and turned into false, so callers never see an exception from here. On false both
        /// outputs are empty strings, never null.
        /// </summary>
        private bool GetInspectorInstance_(out string outWorkspace, out string outProject)
        {
            bool ret = false;
            outWorkspace = string.Empty;
            outProject = string.Empty;
            try
            {
                List<ReturnInstance> listInstances = new List<ReturnInstance>();
                listInstances = this.GetInstances(EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT, listInstances);
                {
                    if (listInstances.Count > 0)
                    {
                        outWorkspace = listInstances[0].WorkspaceName;
                        outProject = listInstances[0].ProjectName;
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }

            return ret;
        }

        /// <summary>
        /// The inspector module is checked before the reviewer module. When a workspace/project
        /// pair is open in both, only the inspector's piece changes. Returns false when neither
        /// module is open.
        /// </summary>
        private bool SetActivePiece_(string workspaceName, string projectName, string pieceName, bool isPieceTemplate = false)
        {
            if (this.CustomIMInspect.IsIMInspectInstance(this.LocalWorkspaceManager.Inspect_ModuleGet(workspaceName, projectName)))
            {
                return this.CustomIMInspect.ChangeActivePiece(workspaceName, projectName, pieceName, isPieceTemplate);
            }
            else if (this.CustomIMInspect.IsIMReviewerInstance(this.LocalWorkspaceManager.Review_ModuleGet(workspaceName, projectName)))
            {
                return this.CustomIMInspect.ChangeActivePieceReviewer(workspaceName, projectName, pieceName, isPieceTemplate);
            }

            return false;
        }

        /// <summary>
        /// Uses the same inspector-first order as SetActivePiece_. Returns false when no module
        /// holds the pair.
        /// </summary>
        private bool Save_(string workspaceName, string projectName)
        {
            if (this.CustomIMInspect.IsIMInspectInstance(this.LocalWorkspaceManager.Inspect_ModuleGet(workspaceName, projectName)))
            {
                return this.CustomIMInspect.Save(workspaceName, projectName);
            }
            else if (this.CustomIMInspect.IsIMReviewerInstance(this.LocalWorkspaceManager.Review_ModuleGet(workspaceName, projectName)))
            {
                return this.CustomIMInspect.SaveReviewer(workspaceName, projectName);
            }

            return false;
        }


        private bool LaunchInNewInstance_(string workspace, string project, string piece)
        {
            return this.CustomIMInspect.LaunchInNewInstance(workspace, project, piece);
        }

        /// <summary>
        /// Takes a fresh snapshot of the running instances on every call. Returns null when no
        /// exact workspace/project match exists.
        /// </summary>
        private ReturnInstance FindInstance(EPWModuleTypes type, string workspaceName, string projectName)
        {
            List<ReturnInstance> listInstances = new List<ReturnInstance>();
            listInstances = this.GetInstances(type, listInstances);
            return listInstances.FirstOrDefault(x => x.WorkspaceName == workspaceName && x.ProjectName == projectName);

        }


        /// <summary>
        /// The inspector is looked up before the reviewer, so a pair open in both gets its REST
        /// server started in the inspector. Returns null when neither is running. Unlike
        /// StartRestApi, int.Parse here throws if the returned port is not numeric.
        /// </summary>
        private ReturnInstance StartRESTServerInInstance_(string workspaceName, string projectName)
        {
            ReturnInstance instance = null;
            try
            {
                instance = this.FindInstance(EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT, workspaceName, projectName);
                if (instance != null)
                {
                    string port = this.CustomIMInspect.StartRestAPIInspector(workspaceName, projectName);
                    instance.Port = int.Parse(port);
                }
                else
                {

                    instance = this.FindInstance(EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW, workspaceName, projectName);
                    if (instance != null)
                    {
                        // Only the reviewer start is wrapped in ComExecution's filter. The
                        // inspector start above calls COM directly.
                        ComExecution comex = new ComExecution();
                        string port = comex.ExecuteWithFilterIfNeeded(() =>
                        {
                            return this.CustomIMInspect.StartRestAPIReviewer(workspaceName, projectName);
                        });
                        instance.Port = int.Parse(port);
                    }
                }

                return instance;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private bool LoadProject_(string workspace, string project, string piece)
        {
            try
            {
                return this.CustomIMInspect.LoadProject(workspace, project, piece);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Finds the one instance that appeared between two snapshots. Both outputs stay empty
        /// unless the current list has exactly one more entry than the previous one and exactly one
        /// current entry matches no previous workspace/project pair. For example, previous {A/p1}
        /// and current {A/p1, B/p2} gives B and p2.
        /// </summary>
        private void GetNewInstanceValues_(List<ReturnInstance> prevInstances, List<ReturnInstance> curInstances,
            out string workspace, out string project)
        {
            bool found = false;
            workspace = project = string.Empty;

            //Check consistency
            if (prevInstances.Count + 1 != curInstances.Count)
            {
                return;
            }

            List<ReturnInstance> inspectInstances = new List<ReturnInstance>(curInstances);


            foreach (ReturnInstance item in prevInstances)
            {
                found = false;
                for (int i = 0; i < curInstances.Count && !found; i++)
                {
                    if (item.WorkspaceName == curInstances[i].WorkspaceName && item.ProjectName == curInstances[i].ProjectName)
                    {
                        // Removing from the copy, not from curInstances, keeps the index loop over
                        // curInstances valid.
                        inspectInstances.Remove(curInstances[i]);
                        found = true;
                    }
                }
            }

            if (inspectInstances.Count == 1)
            {
                workspace = inspectInstances[0].WorkspaceName;
                project = inspectInstances[0].ProjectName;
            }

            return;

        }

        /// <summary>
        /// The metrology suite being available decides the path. Without it, only the reviewer
        /// launch path is used.
        /// </summary>
        private bool LaunchInstance_(string workspace, string project, string piece)
        {
            if (this.IsMetrologySuiteAvailable())
                return this.LaunchInstanceInspector_(workspace, project, piece);
            else
                return this.LaunchInstanceReviewer_(workspace, project, piece);
        }

        /// <summary>
        /// Snapshots the inspector and reviewer instances before the launch, so that the new
        /// instance can be identified afterwards by diffing. The post-launch snapshot lists the
        /// same inspector and reviewer instances, so the two snapshots can be compared.
        /// </summary>
        private bool LaunchInstanceInspector_(string workspace, string project, string piece)
        {
            try
            {

                List<ReturnInstance> prevInstances = this.GetInspectorReviewerInstances();
                bool started, newInstanceRunning;
                // Both flags must be true before the new instance is looked up. Otherwise the
                // first flag is returned as it is.
                started = this.CustomIMInspect.LaunchInstance(workspace, project, piece, prevInstances, out newInstanceRunning);
                if (started == true && newInstanceRunning == true)
                {
                    List<ReturnInstance> curInstances = this.GetInspectorReviewerInstances();
                    string wsFinal, projFinal;
                    this.GetNewInstanceValues(prevInstances, curInstances, out wsFinal, out projFinal);
                    // Empty values mean the new instance could not be singled out. In that case
                    // the method falls through and returns started without opening the project.
                    if (wsFinal != string.Empty && projFinal != string.Empty)
                    {
                        CustomInspectProject custProj = new CustomInspectProject(this.LocalWorkspaceManager, wsFinal, projFinal);
                        // The names are concatenated into the script unescaped, so a double quote
                        // in a workspace, project or piece name breaks the script text. A script
                        // result of 0 counts as success.
                        if (custProj.ScriptExecuteFromBuffer("version \"5.0\"\n" + "FILE OPEN_PROJECT_IN_PWK(\"" + workspace + "\" , \"" + project + "\",\"" + piece + "\")", "") == 0)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                return started;
            }
            catch (Exception e)
            {
                //x64 version can throw COMException
                throw e;
            }
        }

        /// <summary>
        /// Returns true at once if the pair is already open in a reviewer or inspector. Otherwise
        /// it asks the factory's workspace manager to start an IMVIEW module. Both branches of the
        /// count check do the same thing, and the method returns true without checking the result.
        /// </summary>
        private bool LaunchInstanceReviewer_(string workspace, string project, string piece)
        {
            List<ReturnInstance> listReviewInstances =  this.GetInspectorReviewerInstances();
            if (listReviewInstances.Exists(e=> e.WorkspaceName== workspace && e.ProjectName== project))
            {
                return true;
            }

            //Launch Process with MSCOM does not work for the reviewer

            if (listReviewInstances.Count() <= 0)
            { // first instance with free license, Next call to the Dll factort will open the application
                IIMWorkspaceManager2 wm = new IMFactory().CreateWorkspaceManager();
                IMViewLib.IIMView mod = wm.ModuleStart(EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW, workspace, project);

            }
            else // open a file to the open instance.
            {
                IIMWorkspaceManager2 wm = new IMFactory().CreateWorkspaceManager();
                IMViewLib.IIMView mod = wm.ModuleStart(EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW, workspace, project);
            }

            

            return true;
        }

        private bool UpdateCVSnapShot_(string workspace, string project, string cvName, string axisPose)
        {
            try
            {
                return this.CustomIMInspect.UpdateSnapshots(workspace, project, cvName, axisPose);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private bool UpdateReportItemSnapShot_(string workspace, string project, string reportItemSnapName, string axisPose)
        {
            return this.CustomIMInspect.UpdateReportItemSnapshot(workspace, project, reportItemSnapName, axisPose);
        }

        private bool OpenSpecificProjectInReviewer_(string workspace, string project)
        {
            try
            {
                return this.CustomIMInspect.OpenSpecificProjectInReviewer(workspace, project);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Maps a module type to the matching manager getter. Only IMVIEW and IMINSPECT are
        /// supported; any other type throws.
        /// </summary>
        private object GetModule(EPWModuleTypes type, IAllManagers manager, string workspaceName, string localProject)
        {
            if (type == EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW)
            {
                return manager.Review_ModuleGet(workspaceName, localProject);
            }
            else if (type == EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT)
            {
                return manager.Inspect_ModuleGet(workspaceName, localProject);
            }
            else
            {
                throw new Exception("Not supported type " + type.ToString());
            }
        }

        private bool IsModuleType(EPWModuleTypes type, ICustomIMInspect manager, object module)
        {
            if (type == EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW)
            {
                return manager.IsIMReviewerInstance(module);
            }
            else if (type == EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT)
            {
                return manager.IsIMInspectInstance(module);
            }
            else
            {
                throw new Exception("Not supported type " + type.ToString());
            }
        }

        /// <summary>
        /// Returns false, with port set to 0, when the returned text is not an integer. This lets
        /// StartInstances skip that instance instead of failing.
        /// </summary>
        private bool StartRestApi(EPWModuleTypes type, ICustomIMInspect customIM, string workspace, string project,
            out int port)
        {
            string portS = string.Empty;
            if (type == EPWModuleTypes.E_PW_MODULE_TYPE_IMVIEW)
            {
                portS = customIM.StartRestAPIReviewer(workspace, project);
            }
            else if(type == EPWModuleTypes.E_PW_MODULE_TYPE_IMINSPECT)
            {
                portS = customIM.StartRestAPIInspector(workspace, project);
            }
            else
            {
                throw new Exception("Not supported type " + type.ToString());
            }
            return int.TryParse(portS, out port);
        }

        /// <summary>
        /// Config errors are not thrown. They are reported through the false return value and
        /// LastErrorMsg, which is cleared first so a stale message never survives a success.
        /// </summary>
        private bool LoadConfig_(string configFile)
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                this.CustomIMInspect.LoadConfig(configFile);

            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                return false;
            }
            return true;
        }

        private bool RestoreConfig_()
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                this.CustomIMInspect.RestoreConfig();

            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                return false;
            }
            return true;
        }

        private bool ExportConfig_(string file)
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                this.CustomIMInspect.ExportConfig(file);

            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// On failure this returns an empty string and sets LastErrorMsg, so callers must check
        /// LastErrorMsg to tell an error apart from an empty language.
        /// </summary>
        private string GetMSLanguage_()
        {
            string language = "";
            this.LastErrorMsg = string.Empty;
            try
            {
                language = this.CustomIMInspect.GetMSLanguage();

            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                return "";
            }
            return language;
        }

        /// <summary>
        /// Unlike the config methods, the dataloop methods record the message in LastErrorMsg and
        /// then rethrow. "throw e" resets the stack trace to this frame.
        /// </summary>
        private bool IsDataLoopConnected_(string workspaceFullPath, string projectName)
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                return this.CustomIMInspect.IsDataLoopConnected(workspaceFullPath, projectName);
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                throw e;
            }
        }

        private bool LoginDataloop_(string workspaceFullPath, string projectName, string username, string pass)
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                return this.CustomIMInspect.LoginDataloop(workspaceFullPath, projectName, username, pass);
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                throw e;
            }
        }

        private bool LogoutDataloop_(string workspaceFullPath, string projectName)
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                return this.CustomIMInspect.LogoutDataloop(workspaceFullPath, projectName);
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                throw e;
            }
        }

        private bool CreateDataloopConnection_(string name, string url, string type)
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                return this.CustomIMInspect.CreateDataloopConnection(name, url, type);
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                throw e;
            }
        }

        private bool ActiveDataloopConnection_(string name)
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                return this.CustomIMInspect.ActiveDataloopConnection(name);
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                throw e;
            }
        }

        private bool ManagePolyworksUsingDataloop_(string option)
        {
            this.LastErrorMsg = string.Empty;
            try
            {
                return this.CustomIMInspect.ManagePolyworksUsingDataloop(option);
            }
            catch (Exception e)
            {
                this.LastErrorMsg = e.Message;
                throw e;
            }
        }

    }
}
#pragma warning restore 1591
