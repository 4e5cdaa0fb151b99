using Xamarin_Support.Interfaces;

namespace Xamarin_Support.Services
{
    /// <summary>
    /// IConfiguration whose values the app sets, e.g. from the chosen environment:
    /// new Configuration { BackendUrl = "http://127.0.0.1:5000/" }.
    /// </summary>
    public class Configuration : IConfiguration
    {
        public string BackendUrl { get; set; }
    }
}
