/*
 * Connects to running PolyWorks Inspector instances. It lists the instances through COM and asks
 * each one to start a REST server. It then builds a data source by probing REST API versions on
 * the returned port, from newest to oldest. Separately, it drives the open Inspector through the
 * MSCL workspace manager to open a workspace, list projects and read the software version.
 * StartInstanceServer stores the workspace name in WorkspaceFullPath before CreateDataSource
 * copies it into the result, so the order of these calls matters.
 */
using System.Security;
using System.Threading.Tasks;
using MiroRel.Util;
using PWInspectorCOM;
using System.Net;
using LanroVel.Inspector;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using IMOpenAPI;

namespace MiroRel.Polyworks
{
    public class RoutingTable: IRoutingTable
    {
        private string BaseUri { get; set; }
        /// <summary>
        /// Set by StartInstanceServer and read by CreateDataSource; it is still null if
        /// CreateDataSource is called directly first.
        /// </summary>
        private string WorkspaceFullPath { get; set; }
        private IInspectorFactory ComFactory { get; set; }
        private IDataSourceFactory DataSourceFactory { get; set; }
        public MSCLWorkspaceManager Mscl { get; set; }
        /// <summary>
        /// Overwritten by every CreateDataSource call, so it holds the most recently created data
        /// source.
        /// </summary>
        public IPolyworksDataSource DefaultDataSource { get; set; }

        /// <summary>
        /// Creates the real COM, MSCL and data source factories; the other constructor takes them
        /// injected.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public RoutingTable()
        {
            ComFactory = new InspectorComFactory();
            Mscl = new MSCLWorkspaceManager();
            DataSourceFactory = new DataSourceFactor();
        }
        public RoutingTable(IInspectorFactory factory, MSCLWorkspaceManager mscl, IDataSourceFactory dsFactory)
        {
            ComFactory = factory;
            Mscl = mscl;
            DataSourceFactory = dsFactory;
        }

        public bool IsMetrologySuiteAvailable()
        {
            // A new COM object is created per call; none is kept on the instance.
            IInspectorCOM com = ComFactory.Create();
            return com.IsMetrologySuiteAvailable();
        }

        public bool IsSDKActivationAvailable()
        {
            IInspectorCOM com = ComFactory.Create();
            return com.IsSDKActivationAvailable();
        }
        
        public List<ReturnInstance> FindDataSources()
        {
            // Failures are logged and then rethrown to the caller.
            try { return GetDataSourcesFromCom(); }
            catch (Exception ex)
            {
                Util.Log.LogEntry("Error Finding DataSources ",ex);
                throw ex;
            }
        }

        public async Task<List<DataSourceData>> StartCurrentServersAsync()
        {
            var sources = FindDataSources();
            List<DataSourceData> listSources = new List<DataSourceData>();

            // Servers start one instance at a time, in list order. If any start throws, the whole
            // call fails and the servers already started are not returned.
            foreach (ReturnInstance s in sources)
            {
                DataSourceData datasource = await StartInstanceServer(s.WorkspaceName,s.ProjectName);
                listSources.Add(datasource);
            }

            return listSources;
        }

        public async Task<DataSourceData> StartInstanceServer(string workspaceName,string projectName)
        {
            WorkspaceFullPath = workspaceName;
            return await StartServerFromCom(workspaceName, projectName);
        }

        public void OpenWorkspace(string path)
        {
            Mscl.FILE.OPEN_WORKSPACE(path);
        }

        public List<string> GetCurrentWorkspaceProjects()
        {
            List<string> projects = new List<string>();

            // Project names are read by index from 0 to COUNT-1 in the tree view; a count of 0
            // gives an empty list.
            int numprojects = Mscl.TREEVIEW.POLYWORKS_INSPECTOR_PROJECT.COUNT.GET();

            for (int i=0; i<numprojects;i++)
            {
                string pname = Mscl.TREEVIEW.POLYWORKS_INSPECTOR_PROJECT.NAME.GET(i);
                projects.Add(pname);
            }
            return projects;
        }

        public bool LaunchProject(string workspace, string projectName, string piece = null)
        {
            // A null workspace or piece becomes an empty string before the COM call; projectName
            // is passed as given.
            workspace = workspace ?? string.Empty;
            piece = piece ?? string.Empty;

            var com = ComFactory.Create();
            return com.LaunchInstance(workspace, projectName,piece);
        }

        public string GetCurrentWorkspaceName(string filePathWorkspace)
        {
           return Mscl.WORKSPACE.PROPERTIES.NAME.GET(filePathWorkspace);
        }

        public Version GetVersion()
        {
            // Only the first two dot-separated parts are used, e.g. "9.3.12" becomes Version(9,
            // 3). A string with no dot throws IndexOutOfRangeException, and a non-numeric part
            // throws FormatException.
            string[] strversion = Mscl.HELP.SOFTWARE.VERSION.GET().Split('.');
            int major = int.Parse(strversion[0]);
            int minor = int.Parse(strversion[1]);

            return new Version(major, minor);
        }

        public async Task<DataSourceData> CreateDataSource(int port, string workspacePath, string version)
        {
            var uriv2_0 = new Uri(ConfigDataSource.BaseUrlV2_0(port));
            var uriv1_2 = new Uri(ConfigDataSource.BaseUrlV1_2(port));
            var uriv1_1 = new Uri(ConfigDataSource.BaseUrlV1_1(port));
            var uriv1_0 = new Uri(ConfigDataSource.BaseUrlV1_0(port));

            // Versions are tried newest first: 2.0, then 1.2, then 1.1. The first that does not
            // answer GetWorkspaces with a 404 is kept, and if all three return 404, version 1.0 is
            // used without a probe.
            DefaultDataSource = await TryRestApiVersion(workspacePath, version, uriv2_0);
            
            if (DefaultDataSource == null)
            {
                DefaultDataSource = await TryRestApiVersion(workspacePath, version, uriv1_2);

                if (DefaultDataSource == null)
                {
                    DefaultDataSource = await TryRestApiVersion(workspacePath, version, uriv1_1);

                    if (DefaultDataSource == null)
                    {
                        DefaultDataSource = DataSourceFactory.Create(workspacePath, version, uriv1_0);
                    }
                }
            }

            // These placeholders remain when the data source reports no workspaces, or no active
            // projects for the first workspace.
            string workspaceId = "default";
            string projectId = "default";
            string workspaceName = "default";
            string workspaceFullPath = "default";
            string projectName = "default";

            //For Now it does not care of the workspaces
            var wslist = await DefaultDataSource.GetWorkspaces();
            //this is the case where we are here by request of an instance (from COM), and then we can call GetWorkspaces
            //with a filter
            if (wslist.Count > 0)
            {
                // Only the first workspace and its first active project are used.
                var wss = wslist.First();
                workspaceId = wss.Id;
                workspaceName = wss.Name;
                workspaceFullPath = WorkspaceFullPath;
                var projectList = await DefaultDataSource.GetActiveProjects(workspaceId);
                if (projectList.Count > 0)
                {
                    var project = projectList.First();
                    projectId = project.Id;
                    projectName = project.Name;
                }
            }

            return new DataSourceData()
            {
                DataSource = DefaultDataSource,
                ProjectId = projectId,
                WorkspaceId = workspaceId,
                ProjectName = projectName,
                WorkspaceName = workspaceName,
                WorkspaceFullPath = workspaceFullPath
             };
        }

        public async Task<IPolyworksDataSource> TryRestApiVersion(string workspacePath, string version, Uri uriVersion)
        {    
            // Only a RestException with status 404 rejects the version and returns null. Any other
            // RestException status still returns the data source, and other exception types
            // propagate.
            IPolyworksDataSource datasource = DataSourceFactory.Create(workspacePath, version, uriVersion);
            try
            {
                await datasource.GetWorkspaces();
            }
            catch(RestException e)
            {
                if(e.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }
            }

            return datasource;
        }

        //From COM
        private List<ReturnInstance> GetDataSourcesFromCom()
        {
            try
            {
                IInspectorCOM com = ComFactory.Create();
                // Returns the running instances reported by the COM layer; exceptions pass up to
                // FindDataSources, which logs them.
                return com.GetInspectorReviewerInstances();
            }
            catch(Exception ex)
            {
               throw ex;
            }
        }
 
        private async Task<DataSourceData> StartServerFromCom(string workspaceName, string projectName)
        {
            var com = ComFactory.Create();
            // The instance starts a REST server and reports its port and source version, which
            // pick the probed URIs and the version passed to CreateDataSource.
            var ri = com.StartRESTServerInInstance(workspaceName, projectName);
            return await CreateDataSource(ri.Port, workspaceName, ri.SourceVersion);
        }

    }
}
