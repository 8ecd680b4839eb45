/*
 * Calls each client method once, in order, against the address given as the first argument and
 * prints the status, success flag and error of every Result. The tracks array is shared: the first
 * track is created, recoloured and sent again, then deleted by its id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvotor.ServerRender.Client.Example
{
    /// <summary>
    /// Runs each call of the library once against the server whose address is the argument.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // With no argument this is the same default address the stub server listens on.
            var client = new ServerRenderClient(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            Guid first = Guid.NewGuid();
            Guid second = Guid.NewGuid();

            // Each ring repeats its first point last; Wkb(3, 0, 0, 0, 2, 2, 2, 0, 0) has 10 values
            // making 5 points, so 1 + 4 + 4 + 4 + 10 * 8 = 93 bytes.
            var zones = new[]
            {
                new GeofenceParameters { Order = 2, WKB = Wkb(3, 0, 0, 0, 2, 2, 2, 0, 0), Fill = new FillParameters() },
                new GeofenceParameters { Order = 1, WKB = Wkb(3, 5, 5, 5, 9, 9, 9, 5, 5), Fill = new FillParameters() }
            };
            Print("UpdateGeofencesAsync", await client.UpdateGeofencesAsync(zones, "zones"));

            var tracks = new[]
            {
                new TrackParameters { Id = first, WKB = Wkb(2, 0, 0, 1, 1), StrokeColor = "#0000FF" },
                new TrackParameters { Id = second, WKB = Wkb(2, 2, 2, 3, 3), LineStyle = LineStyle.Dash }
            };
            Print("CreateTracksAsync", await client.CreateTracksAsync(tracks, "cars"));

            tracks[0].StrokeColor = "#FF0000";
            Print("UpdateTracksAsync (PUT)", await client.UpdateTracksAsync(new[] { tracks[0] }, "cars"));
            // An anonymous object with only Id and Visible goes out as PATCH, per the tests, and
            // carries none of the track's other fields.
            Print("UpdateTracksAsync (PATCH)", await client.UpdateTracksAsync(new[] { new { Id = second, Visible = false } }, "cars"));
            Print("DeleteTracksAsync", await client.DeleteTracksAsync(first, "cars", CancellationToken.None));
        }

        private static void Print(string call, Result result)
        {
            Console.WriteLine($"{call}: {result.StatusCode} Success={result.Success} Error={result.Error}");
        }

        /// <summary>
        /// Little-endian WKB of a line string (type 2) or a one-ring polygon (type 3) from x, y pairs.
        /// </summary>
        private static byte[] Wkb(uint type, params double[] coordinates)
        {
            var bytes = new List<byte> { 1 };
            bytes.AddRange(BitConverter.GetBytes(type));
            if (type == 3)
            {
                // Only a polygon carries a ring count, here fixed at one ring.
                bytes.AddRange(BitConverter.GetBytes(1u));
            }
            // The point count is half the number of values; Wkb(2, 0, 0, 1, 1) gives 2 points and
            // 1 + 4 + 4 + 2 * 16 = 41 bytes.
            bytes.AddRange(BitConverter.GetBytes((uint)(coordinates.Length / 2)));
            foreach (double value in coordinates)
            {
                bytes.AddRange(BitConverter.GetBytes(value));
            }
            return bytes.ToArray();
        }
    }
}
