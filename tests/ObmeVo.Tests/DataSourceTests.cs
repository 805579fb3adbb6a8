/*
 * Drives the data source that RoutingTable.StartInstanceServer returns against a StandInServer.
 * The tests read measurement objects, dimensions, control views, snapshots, reports and SPC
 * controls, and narrow queries with filters and fields. They also check how the API version is
 * chosen, how an edit mode shows in the connection state, and which notifications arrive while
 * listening. Each test opens its own server in a using block, so its port and state end with the
 * test. The shared collection makes xUnit run these tests one after another with the other server
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using IMOpenAPI;
using LanroVel.Inspector;
using MiroRel.Polyworks;
using Xunit;

namespace ObmeVo.Tests
{
    /// <summary>
    /// The data source as the add-in connects it (new RoutingTable().StartInstanceServer) against
    /// the stand-in: project Housing open in an inspector on piece Housing 001, Cover in a reviewer.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class DataSourceTests
    {
        /// <summary>
        /// Passed to StartInstanceServer; the tests expect the file name without extension,
        /// Gearbox, as WorkspaceName and the whole path as WorkspaceFullPath.
        /// </summary>
        private const string Gearbox = "C:/Inspections/Gearbox.pwk";

        [Fact]
        public async Task EveryDataFamilyIsReadFromTheInstancesServer()
        {
            using (var server = new StandInServer())
            {
                // StartInstanceServer resolves workspace and project and returns their ids with
                // the data source; ws and p are passed to every query below.
                DataSourceData data = await new RoutingTable().StartInstanceServer(Gearbox, "Housing");
                var ds = Assert.IsType<DataSourceInspector>(data.DataSource);
                string ws = data.WorkspaceId, p = data.ProjectId;

                // With the server's default options the newest base URL, v2.0 for this port, is
                // expected.
                Assert.Equal(ConfigDataSource.BaseUrlV2_0(server.Port), ds.URIBase.ToString());
                Assert.Equal(new[] { "Gearbox", "Housing", Gearbox }, new[] { data.WorkspaceName, data.ProjectName, data.WorkspaceFullPath });
                Assert.Equal(new[] { "Housing", "Cover" }, (await ds.GetActiveProjects(ws)).Select(e => e.Name));
                Assert.Equal(new[] { "Housing 001", "Housing 002" }, (await ds.GetPieces(ws, p)).Select(e => e.PieceName));
                Assert.Equal("Housing Template", (await ds.GetPieceTemplates(ws, p)).Single().Name);
                // The piece id is taken from the active piece, Housing 001, so the later queries
                // target the piece the inspector has open.
                string piece = (await ds.GetActivePiece(ws, p)).Id;
                Assert.Equal("Housing 001", (await ds.GetPiece(ws, p, piece)).PieceName);

                List<MeasurementObject> objects = await ds.GetMeasurementObjects(ws, p, piece);
                // Objects come back typed by kind, in server order; objects[1] is the circle whose
                // dimensions are read below.
                Assert.Equal(new[] { typeof(Plane), typeof(Circle), typeof(SurfaceComparisonPoint), typeof(Distance) }, objects.Select(o => o.GetType()));
                List<Dimension> dimensions = await ds.GetMeasurementObjectDimensions(ws, p, piece, objects[1].Id);
                Assert.Equal(new[] { "Diameter", "X" }, dimensions.Select(d => d.Control));
                // The circle's first dimension is Diameter, measured at 25.021.
                Assert.Equal(25.021, (await ds.GetFeatureDimension(ws, p, piece, objects[1].Id, dimensions[0].Id)).Meas);

                ControlView view = (await ds.GetControlViews(ws, p, piece)).Single();
                // Control view queries nest below the piece: the view id selects its dimensions
                // and snapshots, and the snapshot id selects its image.
                Assert.Equal(3, (await ds.GetControlViewDimensions(ws, p, piece, view.Id)).Count);
                ReportItemSnapshot viewSnapshot = (await ds.GetControlViewSnapshots(ws, p, piece, view.Id)).Single();
                Assert.Equal(64, (await ds.GetControlViewSnapshotImage(ws, p, piece, view.Id, viewSnapshot.Id)).Width);

                Assert.Equal("Inspection Report", (await ds.GetReports(ws, p, piece)).Single().Name);
                List<ReportItem> items = await ds.GetReportItems(ws, p, piece);
                // Report items are typed like measurement objects: items[0] is a snapshot and
                // items[1] a table, which decides the image and table calls below.
                Assert.Equal(new[] { typeof(ReportItemSnapshot), typeof(ReportItemTable) }, items.Select(i => i.GetType()));
                Assert.Equal(48, (await ds.GetReportItemSnapshotImage(ws, p, piece, items[0].Id)).Height);
                Assert.Equal(6, (await ds.GetReportItemTable(ws, p, piece, items[1].Id)).Content.Count);

                // SPC controls are addressed by piece and object names rather than ids; the first
                // one is the circle's Diameter with the same 25.021 measurement.
                SPCControl diameter = (await ds.GetSPCControls(ws, p, "Housing 001", "Circle 1")).First();
                Assert.Equal(new object[] { "Diameter", 25.021 }, new object[] { diameter.Id, diameter.Meas });
            }
        }

        [Fact]
        public async Task FiltersAndFieldsNarrowTheAnswersAndUnknownNamesAreNotFound()
        {
            using (new StandInServer())
            {
                DataSourceData data = await new RoutingTable().StartInstanceServer(Gearbox, "Housing");
                IPolyworksDataSource ds = data.DataSource;
                // InspectorClient resolves names to entities on top of the data source and throws
                // NotFoundException where a name matches nothing.
                var client = new InspectorClient(ds);
                Workspace ws = await client.GetWorkspaceAsync("Gearbox");
                Project p = await client.GetProjectAsync(ws, "Housing");
                PieceBase piece = await client.GetPieceBaseAsync(ws, p, "Housing 001");

                // The schema-type filter keeps only the comparison point, and the field selection
                // asks for Name alone, so the returned object carries no Id.
                var points = await ds.GetMeasurementObjects(ws.Id, p.Id, piece.Id, new QueryFilters().BySchemaType("ComparisonPoint"), new QueryFields().SelectedFields(new List<string> { "Name" }));
                Assert.Equal(new[] { "Point 1" }, points.Select(o => o.Name));
                Assert.Null(points[0].Id);
                // A filter that matches no report table gives an empty list, not an exception.
                Assert.Empty(await ds.GetReportItemTables(ws.Id, p.Id, piece.Id, QueryFilters.ByIdOrName("Overview")));

                // Piece lookup by name also finds templates, flagged by IsPieceTemplate.
                Assert.True((await client.GetPieceBaseAsync(ws, p, "Housing Template")).IsPieceTemplate);
                MeasurementObject circle = await client.GetMeasurementObjectAsync(ws, p, piece, "Circle 1");
                Assert.Equal(25.021, (await client.GetMeasurementObjectDimensionAsync(ws, p, piece, circle, "Diameter")).Meas);
                ControlView view = await client.GetControlViewAsync(ws, p, piece, "Front View");
                // A view dimension is picked by object name and control; asking for Plane 1's X in
                // this view is expected to throw below.
                Assert.Equal(119.97, (await client.GetControlViewDimensionAsync(ws, p, piece, view, "Circle 1", "X")).Meas);
                Assert.Equal(6, (await client.GetReportTableAsync(ws, p, piece, "Summary Table")).Content.Count);

                await Assert.ThrowsAsync<NotFoundException>(() => client.GetProjectAsync(ws, "Hood"));
                await Assert.ThrowsAsync<NotFoundException>(() => client.GetPieceBaseAsync(ws, p, "Housing 999"));
                await Assert.ThrowsAsync<NotFoundException>(() => client.GetControlViewDimensionAsync(ws, p, piece, view, "Plane 1", "X"));
                string snapshot = (await ds.GetReportItemSnapshots(ws.Id, p.Id, piece.Id)).Single().Id;
                // Asking for a table by a snapshot's id is reported as not found.
                await Assert.ThrowsAsync<NotFoundException>(() => ds.GetReportItemTable(ws.Id, p.Id, piece.Id, snapshot));
                // A direct data source call with an unknown id surfaces as a RestException
                // carrying HTTP 404, while name lookups through the client become
                // NotFoundException.
                var missing = await Assert.ThrowsAsync<RestException>(() => ds.GetMeasurementObject(ws.Id, p.Id, piece.Id, Guid.NewGuid().ToString()));
                Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
                // Only the active piece answers for its objects.
                PieceBase other = await client.GetPieceBaseAsync(ws, p, "Housing 002");
                Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<RestException>(() => ds.GetControlViews(ws.Id, p.Id, other.Id))).StatusCode);
            }
        }

        [Fact]
        public async Task AnOlderApiVersionIsChosenWhenTheNewerAnswerNotFound()
        {
            // The server offers only 1.0 and 1.1, so the newer probe is answered not found and the
            // newest version that answers, 1.1, is chosen.
            using (var server = new StandInServer("--versions 1.0,1.1"))
            {
                DataSourceData data = await new RoutingTable().StartInstanceServer(Gearbox, "Cover");

                // URIBase is read through the DataSourceRestApi type.
                Assert.Equal(ConfigDataSource.BaseUrlV1_1(server.Port), ((DataSourceRestApi)data.DataSource).URIBase.ToString());
                Assert.Equal("Gearbox", data.WorkspaceName);
            }
        }

        [Fact]
        public async Task AnEditModeMakesTheConnectionUnstableWithTheApplicationsMessage()
        {
            using (var server = new StandInServer())
            {
                IPolyworksDataSource ds = (await new RoutingTable().StartInstanceServer(Gearbox, "Housing")).DataSource;

                // While the server is in edit mode, TestConnection returns Unstable with the
                // application's own message instead of throwing.
                server.EditMode(true);
                ConnectionState state = await ds.TestConnection();
                Assert.Equal(new object[] { ConnectionState.State.Unstable, "The application is in an edit mode" }, new object[] { state.Status, state.Msg });
                // The version probe takes any other answer than not found as served.
                var busy = await Assert.ThrowsAsync<RestException>(() => new RoutingTable().StartInstanceServer(Gearbox, "Housing"));
                Assert.Equal(HttpStatusCode.ServiceUnavailable, busy.StatusCode);

                server.EditMode(false);
                // Leaving edit mode gives OK again on the same data source, without reconnecting.
                Assert.Equal(ConnectionState.State.OK, (await ds.TestConnection()).Status);
            }
        }

        [Fact]
        public async Task NotificationsFollowTheProjectsSaveStateAndActivePiece()
        {
            using (new StandInServer())
            {
                DataSourceData data = await new RoutingTable().StartInstanceServer(Gearbox, "Housing");
                IPolyworksDataSource ds = data.DataSource;
                var events = new List<string>();
                // The handlers only record event order; each of the three actions below is
                // expected to raise exactly one event.
                ds.OnProjectModified += (s, e) => events.Add("modified");
                ds.OnProjectSaved += (s, e) => events.Add("saved");
                ds.OnProjectOrPieceChanged += (s, e) => events.Add("piece");

                // Save status is tracked while listening: Saved after StartListening and Undefined
                // after StopListening.
                await ds.StartListening();
                Assert.Equal(SaveStatus.Saved, ds.GetSaveStatus());

                // A snapshot update made through the COM object, outside the data source, marks
                // the project modified.
                Assert.True(new PWInspectorCOM.InspectorCOM().UpdateCVSnapShot(Gearbox, "Housing", "Front View", "90"));
                // Notifications arrive asynchronously, so each step waits for the count to grow
                // before the next action; this keeps the asserted order.
                await Until(() => events.Count == 1);
                Assert.Equal(SaveStatus.Unsaved, ds.GetSaveStatus());
                ds.SaveProject(Gearbox, "Housing");
                await Until(() => events.Count == 2);
                Assert.True(ds.OpenPieceCOM(Gearbox, "Housing", "Housing 002"));
                await Until(() => events.Count == 3);
                Assert.Equal(new[] { "modified", "saved", "piece" }, events);
                Assert.Equal("Housing 002", ((Piece)await ds.GetActivePiece(data.WorkspaceId, data.ProjectId)).PieceName);
                Assert.False(ds.IsDataLoopConnected(Gearbox, "Housing"));

                await ds.StopListening();
                Assert.Equal(SaveStatus.Undefined, ds.GetSaveStatus());
            }
        }

        /// <summary>
        /// Polls every 50 ms and gives up after about 5000 ms without throwing, so a missed event
        /// shows as the assertion that follows failing.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            for (int waited = 0; !condition() && waited < 5000; waited += 50)
            {
                await Task.Delay(50);
            }
        }
    }
}
