/*
 * Decides whether a report's PW_ControlPropertyFromObject formulas still need bringing to version
 * 21.6, and migrates them sheet by sheet against the Polyworks servers that are running.
 * NeedsMigration checks the report version, the recorded project source versions, the formulas
 * present and the running Polyworks version. MigrateAsync starts the servers through the routing
 * table and refuses to go on if any server is below 21.5 or if a project used by the formulas has
 * no open server. Afterwards it registers each server's project as a report source.
 */
using System;
using MiroRel.Polyworks;
using System.Threading;
using System.Threading.Tasks;
using MiroRel.Logic.Core.UDF;
using System.Collections.Generic;
using System.Linq;
using MiroRel.Logic.Core;
using MiroRel.Util;
using LanroVel.Inspector;

namespace MiroRel.Logic.Migrations
{
    public class MigrationControlLang2021_6 : LogicBase, IMigration
    {
        private IRoutingTable RoutingTable { get; set; }
        private ISheetMigrationControlLang2021_6 SheetMigration{get;set;}

        public RLVersion VersionAfterMigration
        {
            get { return VersionAfterMigration_; }
        }
        private RLVersion VersionAfterMigration_ { get; set; }

        public MigrationControlLang2021_6(IReportWorkbook book) : base(book)
        {
            SheetMigration = new SheetMigrationControlLang2021_6(book);
            RoutingTable = new RoutingTable();
            VersionAfterMigration_ = new RLVersion { Year = 21, Major = 6 };
        }

        public MigrationControlLang2021_6(IReportWorkbook book, IRoutingTable table, ISheetMigrationControlLang2021_6 sheetMigration) : base(book)
        {
            SheetMigration = sheetMigration;
            RoutingTable = table;
        }

        public async Task MigrateAsync(CancellationToken token = default(CancellationToken))
        {
            // Pending UDFs are registered before the workbook's formulas are read and filtered to
            // PW_ControlPropertyFromObject.
            await ReportWorkbook.RegisterPendingUDF();

            var pw_udfs = ReportWorkbook.GetFormulas().Where(e => e is PW_ControlPropertyFromObject).ToList();

            // The formulas are grouped by project so that each project can be checked for an open
            // server.
            List<ObjectsGroupedByProject> udfsByProject =
                Core.ReportUtil.GroupByProject(pw_udfs);

            List<DataSourceData> polyServers = await RoutingTable.StartCurrentServersAsync();

            // Both checks run before any sheet is touched, so a thrown exception leaves every
            // sheet unmigrated.
            if (!IsPolyServerVersionAbove2021IR5(polyServers))
            {
                throw new Exception("To migrate Polyworks 2021 IR5 or above must be installed");
            }

            if (IsMissingPolyInstance(udfsByProject, polyServers))
            {
                throw new Exception("There are polyworks instances that need to open before migration");
            }

            // Every sheet gets the same server list, and each sheet's migration is awaited before
            // the next one starts.
            foreach (IReportSheet sheet in ReportWorkbook.Sheets)
            {
                await SheetMigration.MigrateSheet(sheet,polyServers);
            }

            // The projects are recorded as sources with their server's version, so that
            // UpdateProjectData takes them into the project data.
            foreach (var polyServer in polyServers)
            {
                ReportWorkbook.RegisterReportSource(polyServer.WorkspaceFullPath, polyServer.WorkspaceId, polyServer.ProjectId, polyServer.ProjectName, polyServer.DataSource.GetVersion());
            }
        }

        /// <summary>
        /// Returns false at the first server below 21.5, and true otherwise, including for an empty
        /// list. For example, "21.4.2" gives 21.4, which is below 21.5, so the migration is
        /// refused. A version string with fewer than two parts, or with non-numeric parts, throws.
        /// </summary>
        private bool IsPolyServerVersionAbove2021IR5(List<DataSourceData> polyServers)
        {
            foreach (var polyServer in polyServers)
            {
                var versions = polyServer.DataSource.GetVersion().Split('.');
                var year = int.Parse(versions[0]);
                var major = int.Parse(versions[1]);

                var serverVersion = new Version(year, major);
                var serverVersionRL = new RLVersion();
                serverVersionRL.Year = serverVersion.Major;
                serverVersionRL.Major = serverVersion.Minor;
                var minVersion = new RLVersion {Year=21, Major=5 };

                if (serverVersionRL.Compare(minVersion) < 0)
                {
                    return false;
                }

            }

            return true;
        }


        /// <summary>
        /// Returns false early, in this order: the report has no version; every project and the
        /// report are already past 21.5; no formula calls PW_ControlPropertyFromObject; the running
        /// Polyworks is older than 21.5.
        /// </summary>
        public bool NeedsMigration()
        {
            if (ReportWorkbook.ReportVersion == null)
            {
                return false;
            }

            // Both must hold to stop here, so a report at exactly 21.5, or any project without a
            // recorded version, goes on to the next checks.
            if (AllProjectsAreAbove21_5(ReportWorkbook.ProjectData) &&  IsReportAboveVersion21_5())
            {
                return false;
            }
            
            if (!AnyUDFisPWControlPropertyFromObject())
            {
                return false;
            }

            if(!IsRunningPolyworks21_5OrAbove())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The routing table's Major and Minor become Year and Major, and 21.5 itself passes. Any
        /// exception is logged and then thrown on to the caller of NeedsMigration.
        /// </summary>
        private bool IsRunningPolyworks21_5OrAbove()
        {
            try
            {
                var version = RoutingTable.GetVersion();
                var currentVersion = new RLVersion();
                currentVersion.Year = version.Major;
                currentVersion.Major = version.Minor;

                var minVersion = new RLVersion { Year = 21, Major = 5 };

                return currentVersion.Compare(minVersion) >= 0;
            }
            catch (Exception ex)
            {
                MiroRel.Util.Log.LogEntry(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Matches on formula text, so any formula that contains the function name followed by "("
        /// counts.
        /// </summary>
        private bool  AnyUDFisPWControlPropertyFromObject()
        {
            var formulaFunctionBeginning = PW_ControlPropertyFromObject.GetName() + "(";

            return ReportWorkbook.ExistsFormula(
                formula=> formula.Contains(formulaFunctionBeginning));
        }

        /// <summary>
        /// With no workspaces or projects this returns true.
        /// </summary>
        private bool AllProjectsAreAbove21_5(PWProjectData data)
        {
            foreach (var workspace in data.Workspaces)
            {
                foreach (var project in workspace.Project)
                {
                    if (string.IsNullOrEmpty(project.SourceVersion))
                    {
                        return false;
                    }
                    // The first two dot-separated numbers are the version, e.g. "2024.1.17" gives
                    // (2024, 1) and "21.05.1" gives (21, 5); fewer than two parts throw.
                    var versions = project.SourceVersion.Split('.');
                    var projectVersion = new Version(int.Parse(versions[0]), int.Parse(versions[1]));
                    var projectVersionRL = new RLVersion();
                    projectVersionRL.Year = projectVersion.Major;
                    projectVersionRL.Major = projectVersion.Minor;
                    var minVersion = new RLVersion { Year = 21, Major = 5 };

                    if (projectVersionRL.Compare(minVersion) < 0)
                    {
                        return false;
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// The comparison is strict, so a report at exactly 21.5 is not above it. Only Year and
        /// Major are copied into the compared value.
        /// </summary>
        private bool IsReportAboveVersion21_5()
        {
            var min = new RLVersion { Year = 21, Major = 5 };
            var version = new RLVersion { Year = ReportWorkbook.ReportVersion.Year, Major = ReportWorkbook.ReportVersion.Major };

            return version.Compare(min) > 0;

        }

        /// <summary>
        /// Only the first object of each project group is matched against the server contexts;
        /// empty groups are skipped. Returns true for the first group whose workspace and project
        /// match no server.
        /// </summary>
        private bool IsMissingPolyInstance(List<ObjectsGroupedByProject> objsGroupedByProject,
                                           List<DataSourceData> servers)
        {
            foreach (var objsProject in objsGroupedByProject)
            {
                var objList = objsProject.ReportObjects;
                if (objList.Count() > 0)
                {
                    var obj = objList.First();

                    if (!servers.Exists(e => IsProjectContext(e.Context,obj)))
                    {
                        return true;
                    }

                }
            }

            return false;
        }

        private bool IsProjectContext(PWInspector.Common.Models.Context serverCtx, IReportObject obj)
        {
            return serverCtx.IsProjectContext(
                 obj.Context.WorkspaceIdOrName,
                 obj.Context.ProjectIdOrName);
        }
    }
}
