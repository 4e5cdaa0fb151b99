using System.Threading.Tasks;

namespace Xamarin_Support.Interfaces
{
    /// <summary>
    /// JSON over HTTP against IConfiguration.BackendUrl. Routes are relative ("api/players/me").
    /// The stored token, if any, goes with every request as "Authorization: Bearer token".
    /// A status outside 2xx throws HttpRequestException; an empty body gives default(T).
    /// </summary>
    public interface IHttpService
    {
        Task<T> GetAsync<T>(string url);

        /// <summary>
        /// Posts body as JSON (no content when body is null) and reads the answer as T.
        /// </summary>
        Task<T> PostAsync<T>(string url, object body = null);

        /// <summary>
        /// Posts body as JSON (no content when body is null); the answer's body is not read.
        /// </summary>
        Task PostAsync(string url, object body = null);
    }
}
