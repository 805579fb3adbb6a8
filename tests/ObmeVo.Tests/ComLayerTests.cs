using System;
using System.Linq;
using PWInspectorCOM;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The COM layer as the debug console and the add-in build it (new InspectorCOM(), new
    /// MSCLWorkspaceManager()), against the stand-in: module Housing in an inspector, Cover in a
    /// reviewer, both of workspace Gearbox.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class ComLayerTests
    {
        /// <summary>
        /// The workspace argument of the COM calls, and also the WorkspaceName that each instance
        /// reports.
        /// </summary>
        private const string Gearbox = "C:/Inspections/Gearbox.pwk";

        [Fact]
        public void InstancesAreListedAndTheirRestServersStarted()
        {
            using (var server = new StandInServer())
            {
                var com = new InspectorCOM();

                var instances = com.GetInspectorReviewerInstances();
                Assert.Equal(new[] { "Cover", "Housing" }, instances.Select(i => i.ProjectName));
                Assert.All(instances, i => Assert.Equal(Gearbox, i.WorkspaceName));
                Assert.All(instances, i => Assert.Equal("2024.1.17", i.SourceVersion));
                Assert.True(com.Startup());

                Assert.Equal(new[] { server.Port, server.Port }, com.StartRESTServerInAllInstances().Select(i => i.Port));
                Assert.Equal(server.Port, com.StartRESTServerInInstance(Gearbox, "Cover").Port);
                Assert.Null(com.StartRESTServerInInstance(Gearbox, "Nope"));
            }
        }

        [Fact]
        public void ActivePieceChangesInTheModuleRunningTheProject()
        {
            using (var server = new StandInServer())
            {
                var com = new InspectorCOM();

                Assert.True(com.SetActivePiece(Gearbox, "Housing", "Housing 002"));
                // The piece is read from Modules()[0]. A piece that does not exist gives false and
                // leaves the active piece as it was.
                Assert.Equal("Housing 002", (string)server.Modules()[0]["piece"]);
                Assert.False(com.SetActivePiece(Gearbox, "Housing", "Housing 999"));
                Assert.Equal("Housing 002", (string)server.Modules()[0]["piece"]);
                Assert.True(com.SetActivePiece(Gearbox, "Housing", "Housing Template", true));
                Assert.True(com.SetActivePiece(Gearbox, "Cover", "Cover 001"));
                Assert.False(com.SetActivePiece(Gearbox, "Nope", "Cover 001"));

                Assert.True(com.Save(Gearbox, "Cover"));
                Assert.False(com.Save(Gearbox, "Nope"));
            }
        }

        [Fact]
        public void ProjectsLoadAndInstancesLaunchAsReviewers()
        {
            using (var server = new StandInServer())
            {
                var com = new InspectorCOM();

                Assert.True(com.LoadProject(Gearbox, "Cover", "Cover 001"));
                Assert.Equal("Cover", (string)server.Modules()[0]["project"]);
                Assert.False(com.LoadProject(Gearbox, "Nope", ""));

                // Without the suite licence a launch starts a reviewer.
                Assert.True(com.LaunchInstance(Gearbox, "Housing", ""));
                // Last() is the launched module, and its type "view" shows that it was started as
                // a reviewer.
                var launched = server.Modules().Last();
                Assert.Equal(new[] { "view", "Housing" }, new[] { (string)launched["type"], (string)launched["project"] });
                Assert.True(com.OpenSpecificProjectInReviewer(Gearbox, "Housing"));
                // The count is still three after the reviewer call: the two starting modules plus
                // the one launched above, so that call adds no further module.
                Assert.Equal(3, server.Modules().Count);
                // An unknown workspace throws an exception whose message contains "not found",
                // rather than returning false.
                Assert.Contains("not found", Assert.ThrowsAny<Exception>(() => com.LaunchInstance("C:/None.pwk", "Housing", "")).Message);
            }
        }

        [Fact]
        public void SnapshotsUpdateInTheModuleRunningTheProject()
        {
            using (var server = new StandInServer())
            {
                var com = new InspectorCOM();

                // Back View gives false while Front View gives true. An unknown report item still
                // returns true.
                Assert.False(com.UpdateCVSnapShot(Gearbox, "Housing", "Back View", "90"));
                Assert.True(com.UpdateReportItemSnapShot(Gearbox, "Housing", "No Such Item", "45"));
                Assert.True(com.UpdateReportItemSnapShot(Gearbox, "Housing", "Summary Table", "45"));
                // After the Summary Table update the project still counts as saved; the Overview
                // update below marks it modified.
                Assert.True((bool)server.Modules()[0]["saved"]);
                Assert.True(com.UpdateReportItemSnapShot(Gearbox, "Housing", "Overview", "45"));
                Assert.False((bool)server.Modules()[0]["saved"]);
                Assert.True(com.UpdateCVSnapShot(Gearbox, "Housing", "Front View", "90"));
            }
        }

        [Fact]
        public void TestMethodsEditTheProject()
        {
            using (new StandInServer())
            {
                var test = new InspectorCOM_Test();

                Assert.True(test.ChangeProjectProp("Organization", "Plant 9"));
                Assert.False(test.ChangeProjectProp("Nope", "x"));
                Assert.True(test.ChangePieceProp(Gearbox, "Housing", "Housing 001", "Serial number", "SN-9"));
                Assert.True(test.CVChangeCtrlProperty(Gearbox, "Housing", "Diameter", "C-77", "Circle 1", CVProperty.CharNo));
                // Both an out-of-range CVProperty value and an object that does not exist must
                // give false.
                Assert.False(test.CVChangeCtrlProperty(Gearbox, "Housing", "Diameter", "C-77", "Circle 1", (CVProperty)7));
                Assert.False(test.CVChangeCtrlProperty(Gearbox, "Housing", "Diameter", "C-77", "Circle 9", CVProperty.Note));
                Assert.True(test.ChangeObjectFeaturePropertyDatumLabel(Gearbox, "Housing", "Plane 1", "D"));
                Assert.True(test.DeletePiece(Gearbox, "Housing", "Housing 002", false));
                // A second delete of the same piece gives false.
                Assert.False(test.DeletePiece(Gearbox, "Housing", "Housing 002", false));
                Assert.True(test.Save());
            }
        }

        [Fact]
        public void AFailingScriptsMessageReachesTheCaller()
        {
            using (new StandInServer())
            {
                var com = new InspectorCOM();

                Assert.False(com.LoadConfig("/no/such.cfg"));
                // The script's failure message reaches LastErrorMsg with its line prefix, and the
                // next successful call resets it to an empty string.
                Assert.Equal("Line 2: Configuration file \"/no/such.cfg\" not found", com.LastErrorMsg);
                Assert.Equal("English", com.GetMSLanguage());
                Assert.Equal(string.Empty, com.LastErrorMsg);
            }
        }

        [Fact]
        public void DataLoopLoginNeedsAnActiveConnection()
        {
            using (new StandInServer())
            {
                var com = new InspectorCOM();

                // Login fails until a connection has been created and made active. After a login
                // through Housing, Cover also reports that it is connected.
                Assert.False(com.LoginDataloop(Gearbox, "Housing", "inspector", "secret"));
                Assert.True(com.CreateDataloopConnection("Lab", "lab-server", "DataLoop internal account"));
                Assert.True(com.ActiveDataloopConnection("Lab"));
                Assert.True(com.LoginDataloop(Gearbox, "Housing", "inspector", "secret"));
                Assert.True(com.IsDataLoopConnected(Gearbox, "Cover"));
                Assert.True(com.LogoutDataloop(Gearbox, "Housing"));
                Assert.False(com.IsDataLoopConnected(Gearbox, "Housing"));
                // A project that no module runs throws InvalidOperationException instead of
                // returning false.
                Assert.Throws<InvalidOperationException>(() => com.IsDataLoopConnected(Gearbox, "Nope"));
            }
        }

        [Fact]
        public void WorkspaceManagerScriptsReadTheApplication()
        {
            using (new StandInServer())
            {
                var mscl = new MSCLWorkspaceManager();

                Assert.Equal("2024.1.17", mscl.HELP.SOFTWARE.VERSION.GET());
                Assert.Equal("Gearbox", mscl.WORKSPACE.PROPERTIES.NAME.GET(Gearbox));
                // Assert.Throws requires exactly System.Exception here, not a subclass, for a
                // workspace file that does not exist.
                Assert.Throws<Exception>(() => mscl.FILE.OPEN_WORKSPACE("C:/None.pwk"));
                mscl.FILE.OPEN_WORKSPACE(Gearbox);
                Assert.Equal(2, mscl.TREEVIEW.POLYWORKS_INSPECTOR_PROJECT.COUNT.GET());
                // Two projects are counted, and index 1 names Cover.
                Assert.Equal("Cover", mscl.TREEVIEW.POLYWORKS_INSPECTOR_PROJECT.NAME.GET(1));
            }
        }

        [Fact]
        public void TheSuiteLicenceCheckAnswersNoWhereTheSdkActivates()
        {
            using (new StandInServer())
            {
                var com = new InspectorCOM();
                Assert.True(com.IsSDKActivationAvailable());
                Assert.False(com.IsMetrologySuiteAvailable());
            }
            // Once the server is disposed, a new InspectorCOM reports that the SDK activation is
            // not available.
            Assert.False(new InspectorCOM().IsSDKActivationAvailable());
        }
    }
}
