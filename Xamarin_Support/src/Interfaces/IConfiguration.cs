namespace Xamarin_Support.Interfaces
{
    /// <summary>
    /// Settings the support services read at run time.
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Absolute address of the backend, for example "http://127.0.0.1:5000/". Every relative
        /// route of IHttpService is resolved against it when the request is sent.
        /// </summary>
        string BackendUrl { get; }
    }
}
