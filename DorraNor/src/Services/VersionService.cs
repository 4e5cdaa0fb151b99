using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiResponses;
using DorraNor.Interfaces;
using Microsoft.AppCenter;

namespace DorraNor.Services
{
    /// <summary>
    /// App version check against the backend. Both calls go through the existing version routes of
    /// IBid72Service ("api/version" and "api/version/UpdateVersion").
    /// </summary>
    public class VersionService : IVersionService
    {
        private readonly IBid72Service _bid72Service;

        public VersionService(IBid72Service bid72Service)
        {
            _bid72Service = bid72Service;
        }

        /// <summary>
        /// The backend's verdict on this app's version. A null result reaches the caller as it is.
        /// </summary>
        public Task<AppVersionResponse> CheckVersion()
        {
            return _bid72Service.CheckVersion();
        }

        /// <summary>
        /// Sends this installation's AppCenter install id, so the backend links the install to the
        /// player. Without an install id there is nothing to send and no request is made.
        /// </summary>
        public async Task UpdateVersionAsync()
        {
            var installId = await AppCenter.GetInstallIdAsync();
            if (installId == null)
            {
                return;
            }

            await _bid72Service.UpdateVersionAsync(installId.Value);
        }
    }
}
