using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;

namespace DorraNor.Extensions
{
    public static class NavigationExtensions
    {
        /// <summary>
        /// Awaits a navigation and reports its failure: Prism hands a failed navigation back as a
        /// result instead of throwing, so without this the error would be lost. The result is
        /// returned unchanged.
        /// </summary>
        public static async Task<INavigationResult> HandleErrorAsync(this Task<INavigationResult> navigationTask)
        {
            var result = await navigationTask;

            if (result != null && !result.Success && result.Exception != null)
            {
                Crashes.TrackError(result.Exception, new Dictionary<string, string>
                {
                    { "Source", "Navigation" }
                });
            }

            return result;
        }
    }
}
