/*
 * Finds report objects whose workspace and project context matches none of the data sources the
 * routing table can start, and launches the projects those objects need. Each GetUnknownObjects
 * variant first registers pending UDFs. It then gathers objects from the whole workbook, the
 * active sheet, the selected formulas or the selected snaps, and keeps those that no started
 * server's context claims. Launch opens a workspace and launches one project, then every project
 * matching the remaining objects. The two search methods return candidate .pwk paths, taken from
 * the workbook's folder layout or from its project data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanroVel.Inspector;
using PWInspector.Common.Models;
using PWInspector.Common.Util;
using PWInspectorCOM;
using MiroRel.Polyworks;
using MiroRel.Util;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using Log = MiroRel.Util.Log;

namespace MiroRel.Logic.Core
{
    /// <summary>
    /// This class will allow to launch inspectors
    /// </summary>
    public class Launcher : LogicBase, ILauncher
    {
        /// <summary>
        /// Every workspace, project and server query goes through this table, and the two-argument
        /// constructor lets a caller inject it.
        /// </summary>
        private IRoutingTable RoutingTable { get; set; }
        /// <summary>
        /// Only the .pwk search methods use this for existence checks, and because it is settable
        /// it can be replaced after construction.
        /// </summary>
        public IFileService File { get; set; }

        /// <summary>
        /// Default constructor of Launcher
        /// </summary>
        public Launcher()
        {
            // This constructor passes no workbook to the base, so ReportWorkbook is resolved
            // lazily from the active workbook on first use.
            RoutingTable = new RoutingTable();
            File = new FileService();
        }

        /// <summary>
        /// Constructor of Launcher using a ReportWorkbook object and a routing table.
        /// </summary>
        /// <param name="wb">Object implementing IReportWorkbook interface</param>
        /// <param name="routingTable">Routing table used to reach the inspectors</param>
        public Launcher(IReportWorkbook wb, IRoutingTable routingTable)
            : base(wb)
        {
            RoutingTable = routingTable;

            File = new FileService();
        }

        /// <summary>
        /// Constructor of Launcher using a ReportWorkbook object.
        /// </summary>
        /// <param name="workbook">Object implementing IReportWorkbook interface</param>
        public Launcher(IReportWorkbook workbook)
            : base(workbook)
        {
            RoutingTable = new RoutingTable();

            File = new FileService();
        }

        public bool IsMetrologySuiteAvailable()
        {
            return RoutingTable.IsMetrologySuiteAvailable();
        }

        public bool IsSDKActivationAvailable()
        {
            return RoutingTable.IsSDKActivationAvailable();
        }

        /// <summary>
        /// Gets the list of pwk projects that were not launched.
        /// </summary>
        /// <returns>List of reportObject that were not launched</returns>
        public async Task<List<IReportObject>> GetUnknownObjects(CancellationToken token = default(CancellationToken))
        {
            var reportObjs = new List<IReportObject>();

            if (!token.IsCancellationRequested)
            {
                // Pending UDFs are registered before any objects are read. Once the token is
                // cancelled, each later step is skipped and an empty list is returned.
                await ReportWorkbook.RegisterPendingUDF();
            }

            if (!token.IsCancellationRequested)
            {
                reportObjs = await GetUnknownObjects(ReportWorkbook.GetReportObjects(), token);
            }

            return reportObjs;
        }

        /// <summary>
        /// Gets the list of pwk projects that were not launched from the selected sheet
        /// </summary>
        /// <returns>List of reportObject that were not launched</returns>
        public async Task<List<IReportObject>> GetUnknownObjectsFromSelectedSheet(CancellationToken token = default(CancellationToken))
        {
            var reportObjs = new List<IReportObject>();

            if (!token.IsCancellationRequested)
            {
                await ReportWorkbook.RegisterPendingUDF();
            }

            if (!token.IsCancellationRequested)
            {
                return await GetUnknownObjects(ReportWorkbook.ActiveSheet.GetReportObjects(), token);
            }

            return reportObjs;
        }

        /// <summary>
        /// Gets the list of pwk projects that were not launched from the selected cells
        /// </summary>
        /// <returns>List of reportObject that were not launched</returns>
        public async Task<List<IReportObject>> GetUnknownObjectsFromSelectedCells(CancellationToken token = default(CancellationToken))
        {
            var reportObjs = new List<IReportObject>();

            if (!token.IsCancellationRequested)
            {
                await ReportWorkbook.RegisterPendingUDF();
            }

            var list = ReportWorkbook.GetSelectedFormulas();

            if (!token.IsCancellationRequested)
            {
                // The selection is copied into a new list of report objects before it is compared
                // against the data sources.
                reportObjs = await GetUnknownObjects(new List<IReportObject>(list), token);
            }

            return reportObjs;
        }

        /// <summary>
        /// Gets the list of pwk projects that were not launched from the selected snaps
        /// </summary>
        /// <returns>List of reportObject that were not launched</returns>
        public async Task<List<IReportObject>> GetUnknownObjectsFromSelectedSnaps(CancellationToken token = default(CancellationToken))
        {
            var reportObjs = new List<IReportObject>();

            if (!token.IsCancellationRequested)
            {
                await ReportWorkbook.RegisterPendingUDF();
            }

            var list = ReportWorkbook.GetSelectedSnaps();

            if (!token.IsCancellationRequested)
            {
                reportObjs = await GetUnknownObjects(new List<IReportObject>(list), token);
            }

            return reportObjs;
        }

        /// <summary>
        /// This method takes several objects and will run all their source project in a polyworks inpector.
        /// </summary>
        public async Task Launch(string workspacePath, List<IReportObject> objectsToFind, CancellationToken token = default(CancellationToken))
        {
            // An empty list returns before the workspace is opened, so nothing is launched.
            if (objectsToFind.Count() <= 0)
            {
                return;
            }
            
            RoutingTable.OpenWorkspace(workspacePath);
            var projectList = RoutingTable.GetCurrentWorkspaceProjects();

            if (projectList.Count() <= 0)
            {
                return;
            }

            // The first project of the workspace is the fallback when the first object has no
            // context or its names match no project.
            string projectToLaunch = projectList.First();

            // Only the first object's context picks the initial project. An exact match on
            // ProjectName wins, then one on ProjectIdOrName. For example, with projects [P1, P2]
            // and a context naming P2, P2 is launched instead of P1.
            if (objectsToFind.Count() > 0 && objectsToFind.FirstOrDefault().Context != null)
            {
                string projectName = null;
                Context ctx = objectsToFind.FirstOrDefault().Context;

                if (ctx.ProjectName != null)
                {
                    projectName = (from e in projectList
                                   where e == ctx.ProjectName
                                   select e).FirstOrDefault();
                }

                if (projectName == null && ctx.ProjectIdOrName != null)
                {
                    projectName = (from e in projectList
                                   where e == ctx.ProjectIdOrName
                                   select e).FirstOrDefault();
                }

                projectToLaunch = projectName ?? projectToLaunch;
            }
            
            // This workspace name is matched later against the workspace names reported by the
            // started server.
            string workspace = RoutingTable.GetCurrentWorkspaceName(workspacePath);


            // Everything after this needs the first launch to succeed. If LaunchProject returns
            // false, the method returns with the list untouched.
            if (RoutingTable.LaunchProject(workspacePath, projectToLaunch))
            {
                if (token.IsCancellationRequested) return;

                // The server of the launched project is the one queried for the workspace's full
                // project list.
                DataSourceData ds = await RoutingTable.StartInstanceServer(workspacePath, projectToLaunch);

                if (token.IsCancellationRequested) return;

                var list = await ds.DataSource.GetWorkspaces();
                Workspace workspaceObj = (from e in list
                                          where e.Name == workspace
                                          select e).FirstOrDefault();

                // If the server lists no workspace with that name, no further projects are
                // launched.
                if(workspaceObj == null)
                {
                    return;
                }

                if (token.IsCancellationRequested) return;

                List<Project> projectQuery = await ds.DataSource.GetProjects(workspaceObj.Id);

                foreach(Project proj in projectQuery)
                {
                    Context ctx = new Context { Workspace = workspaceObj.Id, WorkspaceName = workspaceObj.Name, Project = proj.Id, ProjectName = proj.Name };

                    // objectsToFind is the caller's list and shrinks here. Each project that
                    // matches any remaining object is launched, and every object it matches is
                    // removed. For example, objects A and C in P1 and B in P2 launch P1 (removing
                    // A and C), then P2 (removing B), and then the loop stops.
                    if(objectsToFind.FirstOrDefault(e => ctx.IsProjectContext(e.Context.WorkspaceIdOrName, e.Context.ProjectIdOrName)) != null)
                    {
                        RoutingTable.LaunchProject(workspacePath, proj.Name);

                        objectsToFind.RemoveAll(e => ctx.IsProjectContext(e.Context.WorkspaceIdOrName, e.Context.ProjectIdOrName));
                    }

                    // The loop stops as soon as every object has been claimed, so later projects
                    // are not examined.
                    if (objectsToFind.Count() <= 0)
                    {
                        break;
                    }
                }
            }
        }

        public List<string> SearchPwkUserData()
        {
            var location = ReportWorkbook.Workbook.Path;

            return SearchPwkUserData(location);
        }

        /// <summary>
        /// Returns at most one path. That path is the .pwk file beside the parent of the given
        /// folder, named after the text before the first underscore in that parent's name. For
        /// example, C:\Work\Part1_files\Reports gives Part1.pwk, checked at C:\Work\Part1.pwk. The
        /// path is returned only when that file name equals the file name of the first workspace in
        /// the project data, and both the file and C:\Work\Part1_files exist.
        /// </summary>
        public List<string> SearchPwkUserData(string xlsCurrentLocation)
        {
            List<string> results = new List<string>();

            if (string.IsNullOrEmpty(xlsCurrentLocation))
            {
                return results;
            }

            // Project data is refreshed first because the name check below reads its first
            // workspace.
            ReportWorkbook.UpdateProjectData();

            DirectoryInfo info;

            try
            {
                info = new DirectoryInfo(xlsCurrentLocation);
            }
            catch (System.Exception e)
            {
                // An invalid path is logged and yields an empty list instead of an exception.
                Log.LogEntry(LoggingLevelType.Error, "Error getting directory information of " + xlsCurrentLocation + ". " + e);
                return results;
            }

            if (info.Parent == null)
            {
                return new List<string>();
            }


            // Paths with fewer than three separated parts, such as C:\Reports, give an empty list.
            if (info.FullName.Split(Path.DirectorySeparatorChar).Count() < 3)
            {
                return results;
            }

            string directory = info.Parent.Name;

            string filename = directory.Split('_')[0] + ".pwk";

            string parent = info.Parent.Parent != null ? info.Parent.Parent.FullName : string.Empty;

            string parentPwkLocation = parent + "\\" + filename;

            // string.Equals compares ordinally and with case, so an empty workspace list or a
            // differently cased file name gives no result.
            if (!string.Equals(
                    ReportWorkbook.ProjectData.Workspaces.Count > 0 ? Path.GetFileName(ReportWorkbook.ProjectData.Workspaces.First().Fullpath) : string.Empty,
                    filename)
                )
            {
                return results;
            }

            if (File.Exists(parentPwkLocation) && File.DirectoryExists(parent + "\\" + directory))
            {
                results.Add(parentPwkLocation);
            }

            return results;
        }

        /// <summary>
        /// Returns the full path of each workspace in the refreshed project data whose file exists,
        /// in the data's order, and skips missing files.
        /// </summary>
        public List<string> SearchPwkInXml()
        {
            ReportWorkbook.UpdateProjectData();

            List<string> results = new List<string>();

            foreach (var workspace in ReportWorkbook.ProjectData.Workspaces)
            {
                if (File.Exists(workspace.Fullpath))
                {
                    results.Add(workspace.Fullpath);
                }
            }
            return results;
        }


        /// <summary>
        /// Gets the list of pwk projects that were not launched
        /// </summary>
        /// <returns>List of reportObject that were not launched</returns>
        private async Task<List<IReportObject>> GetUnknownObjects(List<IReportObject> objects, CancellationToken token = default(CancellationToken))
        {
            // Each object is compared with the sources in order until one source's context matches
            // its workspace and project, and objects matched by none are returned. With no
            // sources, every object is unknown. Cancellation during source start-up leaves fewer
            // sources, so more objects are reported.
            List<IReportObject> unknownObjects = new List<IReportObject>();

            List<DataSourceData> sources = await GetDataSources(token);

            foreach (IReportObject obj in objects)
            {
                bool found = false;

                for (int i = 0; i < sources.Count && found == false; i++)
                {
                    DataSourceData data = sources[i];

                    string workspaceIdOrName = obj.Context.WorkspaceIdOrName;
                    string projectIdOrName = obj.Context.ProjectIdOrName;

                    found = data.Context.IsProjectContext(workspaceIdOrName, projectIdOrName);
                }

                if (found == false)
                {
                    unknownObjects.Add(obj);
                }
            }

            return unknownObjects;
        }

        /// <summary>
        /// Launch all projects sources to initiate a list of datasource objects to perform a query with.
        /// </summary>
        private async Task<List<DataSourceData>> GetDataSources(CancellationToken token = default(CancellationToken))
        {
            List<DataSourceData> dataSources = new List<DataSourceData>();

            // A server is started for every instance the routing table finds, in order.
            List<ReturnInstance> instances = RoutingTable.FindDataSources();

            foreach (var instance in instances)
            {
                // Once the token is cancelled, the remaining instances are skipped and the partial
                // list is returned rather than an exception.
                if (!token.IsCancellationRequested)
                {
                    DataSourceData data = await RoutingTable.StartInstanceServer(instance.WorkspaceName, instance.ProjectName);

                    dataSources.Add(data);
                }
            }

            return dataSources;
        }
    }
}
