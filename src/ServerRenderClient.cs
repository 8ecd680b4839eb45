/*
 * Sends geofence and track data to a render server as JSON over one HttpClient whose base address
 * is set in the constructor. Track create, replace and patch calls all go through SendTracksAsync
 * with different HTTP verbs against the same tracks/m/{layer} path. Each call turns the HTTP
 * status into a Result. The upload paths turn any exception thrown while sending into a 500 Result
 * that carries the serialized body, while deletion lets exceptions propagate.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Evvotor.ServerRender.Client
{
    public class ServerRenderClient
    {
        /// <summary>
        /// One client per instance is reused for every request, and each path given to it is
        /// relative to BaseAddress.
        /// </summary>
        private readonly HttpClient httpClient = new HttpClient();

        public ServerRenderClient(string server)
        {
            // Relative paths resolve by URI rules, so a base path without a trailing slash has its
            // last segment replaced by the request path.
            httpClient.BaseAddress = new Uri(server);
        }

        public async Task<Result> UpdateGeofencesAsync(IEnumerable<GeofenceParameters> geofences, string layer, CancellationToken cancellationToken = default)
        {
            // The body is serialized outside the try, so a null sequence or a serialization error
            // is thrown to the caller; OrderBy is stable, so equal Order values keep their input
            // order.
            string json = JsonConvert.SerializeObject(geofences.OrderBy(x => x.Order));
            try
            {
                using StringContent content = new StringContent(json, Encoding.UTF8, "application/json");
                using var response = await httpClient.PostAsync("layer/" + layer, content, cancellationToken);
                Result result = new Result
                {
                    StatusCode = (int)response.StatusCode
                };
                if (response.IsSuccessStatusCode)
                {
                    result.Success = true;
                }
                else
                {
                    result.Error = response.ReasonPhrase;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any failure during sending, cancellation included, is reported as status 500
                // with the JSON body in Content.
                return new Result()
                {
                    StatusCode = 500,
                    Success = false,
                    Error = ex.Message,
                    Content = json
                };
            }
        }

        public Task<Result> CreateTracksAsync(IEnumerable<TrackParameters> tracks, string layer, CancellationToken cancellationToken = default)
        {
            return SendTracksAsync(HttpMethod.Post, tracks, layer, cancellationToken);
        }

        public Task<Result> UpdateTracksAsync(IEnumerable<TrackParameters> tracks, string layer, CancellationToken cancellationToken = default)
        {
            return SendTracksAsync(HttpMethod.Put, tracks, layer, cancellationToken);
        }

        /// <summary>
        /// This non-generic overload sends PATCH. An argument typed
        /// IEnumerable&lt;TrackParameters&gt; binds to the PUT overload instead, so other
        /// sequences, such as lists of partial objects, reach this one.
        /// </summary>
        public Task<Result> UpdateTracksAsync(IEnumerable tracks, string layer, CancellationToken cancellationToken = default)
        {
            return SendTracksAsync(new HttpMethod("PATCH"), tracks, layer, cancellationToken);
        }

        /// <summary>
        /// No try block wraps this request, so network errors and cancellation surface as
        /// exceptions, and Content is never set.
        /// </summary>
        public async Task<Result> DeleteTracksAsync(Guid trackId, string layer, CancellationToken cancellationToken)
        {
            using var response = await httpClient.DeleteAsync($"tracks/m/{layer}/{trackId}", cancellationToken);
            Result result = new Result
            {
                StatusCode = (int)response.StatusCode
            };
            if (response.IsSuccessStatusCode)
            {
                result.Success = true;
            }
            else
            {
                result.Error = response.ReasonPhrase;
            }
            return result;
        }

        private async Task<Result> SendTracksAsync(HttpMethod method, IEnumerable tracks, string layer, CancellationToken cancellationToken)
        {
            string json = JsonConvert.SerializeObject(tracks);
            try
            {
                using var request = new HttpRequestMessage(method, "tracks/m/" + layer)
                {
                    Content = new StringContent(json, Encoding.UTF8, "application/json")
                };
                using var response = await httpClient.SendAsync(request, cancellationToken);
                Result result = new Result
                {
                    StatusCode = (int)response.StatusCode
                };
                if (response.IsSuccessStatusCode)
                {
                    result.Success = true;
                }
                else
                {
                    result.Error = response.ReasonPhrase;
                }
                return result;
            }
            catch (Exception ex)
            {
                return new Result()
                {
                    StatusCode = 500,
                    Success = false,
                    Error = ex.Message,
                    Content = json
                };
            }
        }
    }
}
