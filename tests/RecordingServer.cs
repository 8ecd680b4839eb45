/*
 * Serves HTTP on a free loopback port for tests. The constructor binds the listener and starts a
 * background loop that, for each request, stores the body and "METHOD /path" and answers with
 * Status. Only the latest request is kept. Both values are set before the response is closed, so
 * they are in place once the client's awaited call returns. Dispose closes the listener, which
 * ends the loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Evvotor.ServerRender.Client.Tests
{
    /// <summary>
    /// HTTP listener on 127.0.0.1 that records the last request and answers the chosen status.
    /// </summary>
    public sealed class RecordingServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public RecordingServer()
        {
            Address = FreeAddress();
            listener.Prefixes.Add(Address);
            listener.Start();
            // The loop is not awaited; the constructor returns once the loop first waits for a
            // request.
            _ = ServeAsync();
        }

        public string Address { get; }
        public int Status { get; set; } = 200;
        public string Request { get; private set; }
        public string Body { get; private set; }

        /// <summary>
        /// An address on a port that nothing listens on at the time of the call.
        /// </summary>
        public static string FreeAddress()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            // Stopping the probe frees the port for the caller to bind; tests also use the address
            // with nothing bound, to reach a port where nobody answers.
            probe.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    Body = await reader.ReadToEndAsync();
                }
                Request = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
                context.Response.StatusCode = Status;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
