/*
 * Each test starts its own RecordingServer, makes one ServerRenderClient call and checks both the
 * returned Result and the recorded verb, path and JSON body, parsed with Newtonsoft.Json. Together
 * the tests fix several behaviours: the route of each call, the sorting of zones by Order, and the
 * choice of PUT for TrackParameters and PATCH for other objects. They also fix how failed answers
 * and an unreachable server are reported.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Evvotor.ServerRender.Client.Tests
{
    public class ServerRenderClientTests
    {
        /// <summary>
        /// Static, so one random id is shared by every test in a run.
        /// </summary>
        private static readonly Guid TrackId = Guid.NewGuid();

        [Fact]
        public async Task UpdateGeofencesPostsZonesInOrder()
        {
            using var server = new RecordingServer();
            // The zones are given in Order 2, 1 and must arrive as 1, 2.
            var zones = new[]
            {
                new GeofenceParameters { Order = 2, WKB = new byte[] { 1, 2 } },
                new GeofenceParameters { Order = 1, WKB = new byte[] { 3 } }
            };

            Result result = await new ServerRenderClient(server.Address).UpdateGeofencesAsync(zones, "zones");

            Assert.True(result.Success);
            Assert.Equal(200, result.StatusCode);
            Assert.Equal("POST /layer/zones", server.Request);
            JArray sent = JArray.Parse(server.Body);
            Assert.Equal(new[] { 1, 2 }, sent.Select(zone => (int)zone["Order"]));
            // The single byte 3 encodes as "Aw==", so the first zone sent is the whole Order 1
            // zone, not just its Order value.
            Assert.Equal("Aw==", (string)sent[0]["WKB"]);
        }

        [Fact]
        public async Task CreateTracksPostsTracks()
        {
            using var server = new RecordingServer();

            Result result = await new ServerRenderClient(server.Address).CreateTracksAsync(new[] { new TrackParameters { Id = TrackId } }, "cars");

            Assert.True(result.Success);
            Assert.Equal("POST /tracks/m/cars", server.Request);
            Assert.Equal(TrackId, (Guid)JArray.Parse(server.Body)[0]["Id"]);
        }

        [Fact]
        public async Task UpdateTracksPutsUnsetMembersAsNull()
        {
            using var server = new RecordingServer();

            Result result = await new ServerRenderClient(server.Address).UpdateTracksAsync(new[] { new TrackParameters { Id = TrackId } }, "cars");

            Assert.True(result.Success);
            Assert.Equal("PUT /tracks/m/cars", server.Request);
            // Unset members such as StrokeWidth and Visible must still appear in the PUT body, as
            // JSON null.
            JToken track = JArray.Parse(server.Body)[0];
            Assert.Equal(JTokenType.Null, track["StrokeWidth"].Type);
            Assert.Equal(JTokenType.Null, track["Visible"].Type);
        }

        [Fact]
        public async Task UpdateTracksPatchesOnlyGivenFields()
        {
            using var server = new RecordingServer();

            Result result = await new ServerRenderClient(server.Address).UpdateTracksAsync(new[] { new { Id = TrackId, Visible = false } }, "cars");

            Assert.True(result.Success);
            Assert.Equal("PATCH /tracks/m/cars", server.Request);
            var track = (JObject)JArray.Parse(server.Body)[0];
            // The sequence comparison checks order as well as names: exactly Id then Visible, as
            // declared in the anonymous type.
            Assert.Equal(new[] { "Id", "Visible" }, track.Properties().Select(field => field.Name));
        }

        [Fact]
        public async Task DeleteTracksSendsDeleteWithId()
        {
            using var server = new RecordingServer();

            Result result = await new ServerRenderClient(server.Address).DeleteTracksAsync(TrackId, "cars", CancellationToken.None);

            Assert.True(result.Success);
            Assert.Equal($"DELETE /tracks/m/cars/{TrackId}", server.Request);
        }

        [Fact]
        public async Task NonSuccessAnswerGivesStatusAndReason()
        {
            using var server = new RecordingServer { Status = 404 };
            var client = new ServerRenderClient(server.Address);

            // Even empty arrays reach the server. Each of the three calls must map the 404 to
            // Success false, with Error set to the reason phrase "Not Found", which HttpListener
            // sends for 404 by default.
            Result[] results =
            {
                await client.UpdateGeofencesAsync(new GeofenceParameters[0], "zones"),
                await client.CreateTracksAsync(new TrackParameters[0], "cars"),
                await client.DeleteTracksAsync(TrackId, "cars", CancellationToken.None)
            };

            Assert.All(results, result =>
            {
                Assert.False(result.Success);
                Assert.Equal(404, result.StatusCode);
                Assert.Equal("Not Found", result.Error);
            });
        }

        [Fact]
        public async Task UnreachableServerGives500WithPayloadButDeleteThrows()
        {
            // No listener is started on this address, so every connection fails.
            var client = new ServerRenderClient(RecordingServer.FreeAddress());
            var tracks = new[] { new TrackParameters { Id = TrackId } };
            var zones = new[] { new GeofenceParameters { Order = 2 }, new GeofenceParameters { Order = 1 } };

            // Delete lets the HttpRequestException escape, while the update calls return a Result
            // with status 500 whose Error must equal that exception's message.
            HttpRequestException thrown = await Assert.ThrowsAsync<HttpRequestException>(() => client.DeleteTracksAsync(TrackId, "cars", CancellationToken.None));
            Result tracksResult = await client.UpdateTracksAsync(tracks, "cars");
            Result zonesResult = await client.UpdateGeofencesAsync(zones, "zones");

            Assert.Equal(500, tracksResult.StatusCode);
            Assert.False(tracksResult.Success);
            Assert.Equal(thrown.Message, tracksResult.Error);
            // Content must match Newtonsoft.Json's default serialisation of the argument, so the
            // client's serialiser settings and these defaults have to agree.
            Assert.Equal(JsonConvert.SerializeObject(tracks), tracksResult.Content);
            Assert.Equal(500, zonesResult.StatusCode);
            // Zones given as Order 2, 1 come back reversed in Content, showing they are sorted
            // before the send is tried.
            Assert.Equal(JsonConvert.SerializeObject(zones.Reverse()), zonesResult.Content);
        }
    }
}
