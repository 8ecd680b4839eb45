// A plain stand-in for the rendering server: it renders nothing. It answers the routes that
// ServerRenderClient calls, prints one line a request and keeps the track ids of each layer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace ServerRender
{
    public static class Program
    {
        private static readonly Dictionary<string, HashSet<string>> trackIds = new Dictionary<string, HashSet<string>>();

        public static async Task Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            using var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            Console.WriteLine("Listening on " + address);
            while (true)
            {
                HttpListenerContext context = await listener.GetContextAsync();
                HttpListenerRequest request = context.Request;
                using var reader = new StreamReader(request.InputStream);
                string body = await reader.ReadToEndAsync();
                Console.WriteLine($"{request.HttpMethod} {request.Url.AbsolutePath} {body}");
                string[] path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                context.Response.StatusCode = Answer(request.HttpMethod, path, body);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The status for one request; POST and PUT of tracks keep their ids, DELETE forgets one.
        /// </summary>
        private static int Answer(string method, string[] path, string body)
        {
            if (path.Length == 2 && path[0] == "layer" && method == "POST")
            {
                return 200;
            }
            if (path.Length < 3 || path[0] != "tracks" || path[1] != "m")
            {
                return 404;
            }
            string layer = path[2];
            if (path.Length == 3 && (method == "POST" || method == "PUT"))
            {
                if (!trackIds.TryGetValue(layer, out HashSet<string> ids))
                {
                    trackIds[layer] = ids = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                }
                foreach (JsonElement track in JsonDocument.Parse(body).RootElement.EnumerateArray())
                {
                    if (track.TryGetProperty("Id", out JsonElement id) && id.ValueKind == JsonValueKind.String)
                    {
                        ids.Add(id.GetString());
                    }
                }
                return 200;
            }
            if (path.Length == 3 && method == "PATCH")
            {
                return 200;
            }
            if (path.Length == 4 && method == "DELETE")
            {
                return trackIds.TryGetValue(layer, out HashSet<string> ids) && ids.Remove(path[3]) ? 200 : 404;
            }
            return 404;
        }
    }
}
