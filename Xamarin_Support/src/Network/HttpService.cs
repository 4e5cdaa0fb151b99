/*
 * Sends JSON requests to the backend and hands back the answer. GetAsync and both PostAsync
 * methods go through SendAsync, which resolves the route with BuildUri, adds the Accept and bearer
 * headers, and serializes the body. SendAsync returns the answer's text or throws on a status
 * outside 2xx. The typed methods then pass that text to Deserialize. The untyped PostAsync drops
 * the text.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin_Support.Interfaces;

namespace Xamarin_Support.Network
{
    /// <summary>
    /// IHttpService on one HttpClient. The backend address is read from IConfiguration and the
    /// token from ISecureStorageService on every request, so a changed environment or a new
    /// login takes effect on the next call, and a logout (credentials set to null) stops
    /// sending the token.
    /// </summary>
    public class HttpService : IHttpService
    {
        private const string JsonMediaType = "application/json";

        private readonly IConfiguration _configuration;
        private readonly ISecureStorageService _secureStorageService;
        /// <summary>
        /// The one client is reused for every request. All headers go on each request message
        /// instead of the client's defaults, so the client keeps nothing tied to a login.
        /// </summary>
        private readonly HttpClient _httpClient;

        public HttpService(IConfiguration configuration, ISecureStorageService secureStorageService)
        {
            _configuration = configuration;
            _secureStorageService = secureStorageService;
            _httpClient = new HttpClient();
        }

        public async Task<T> GetAsync<T>(string url)
        {
            var content = await SendAsync(HttpMethod.Get, url, null);
            return Deserialize<T>(content);
        }

        public async Task<T> PostAsync<T>(string url, object body = null)
        {
            var content = await SendAsync(HttpMethod.Post, url, body);
            return Deserialize<T>(content);
        }

        public Task PostAsync(string url, object body = null)
        {
            // The answer's text is thrown away, but a status outside 2xx still faults the returned
            // task.
            return SendAsync(HttpMethod.Post, url, body);
        }

        private async Task<string> SendAsync(HttpMethod method, string url, object body)
        {
            using (var request = new HttpRequestMessage(method, BuildUri(url)))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(JsonMediaType));

                // Read anew for each request. When nobody is logged in (null credentials) or the
                // token is empty, the request goes without an Authorization header.
                var credentials = await _secureStorageService.GetCredentialsAsync();
                if (!string.IsNullOrEmpty(credentials?.Token))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", credentials.Token);
                }

                // A null body sends no content at all, so such a POST carries no Content-Type.
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, JsonMediaType);
                }

                using (var response = await _httpClient.SendAsync(request))
                {
                    // The body is read before the status is checked, so a failed call can include
                    // the server's text in its message.
                    var content = response.Content == null ? null : await response.Content.ReadAsStringAsync();

                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException(
                            $"{method} {request.RequestUri} answered {(int)response.StatusCode} {response.ReasonPhrase}: {content}",
                            null,
                            response.StatusCode);
                    }

                    return content;
                }
            }
        }

        private Uri BuildUri(string url)
        {
            var backendUrl = _configuration.BackendUrl;
            if (string.IsNullOrWhiteSpace(backendUrl))
            {
                // Thrown before anything is sent, so a missing address never reaches HttpClient.
                throw new InvalidOperationException("IConfiguration.BackendUrl is not set.");
            }

            // Without the trailing slash the last segment of the base would be replaced.
            if (!backendUrl.EndsWith("/", StringComparison.Ordinal))
            {
                backendUrl += "/";
            }

            return new Uri(new Uri(backendUrl, UriKind.Absolute), url.TrimStart('/'));
        }

        private static T Deserialize<T>(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                // An empty or white-space body gives null for reference types and 0 or false for
                // value types.
                return default(T);
            }

            // A string answer may come as plain text rather than as a JSON string.
            if (typeof(T) == typeof(string) && !content.TrimStart().StartsWith("\"", StringComparison.Ordinal))
            {
                // For example, the body abc comes back as abc. A quoted body such as "abc" goes
                // through JSON instead, which also gives abc.
                return (T)(object)content;
            }

            return JsonConvert.DeserializeObject<T>(content);
        }
    }
}
