using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Models;

namespace DorraNor.Services
{
    /// <summary>
    /// Registers this device for push messages with the backend and removes it again. There is no
    /// push provider here, so the device's push token is its AppCenter install id.
    /// </summary>
    public class NotificationsService : INotificationsService
    {
        private readonly IBid72Service _bid72Service;
        private readonly ISecureStorageService _secureStorageService;

        public NotificationsService(IBid72Service bid72Service, ISecureStorageService secureStorageService)
        {
            _bid72Service = bid72Service;
            _secureStorageService = secureStorageService;
        }

        /// <summary>
        /// Registers the device for the logged-in player. Without stored credentials or an install
        /// id there is nothing to register. Push is not needed for the app to work, so a failed
        /// request is tracked and does not stop the caller's start or login.
        /// </summary>
        public async Task SubscribeAsync()
        {
            var device = await CreateDeviceAsync();
            if (device == null)
            {
                return;
            }

            try
            {
                await _bid72Service.RegisterForPush(device);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, Properties(device));
            }
        }

        /// <summary>
        /// Removes the registration SubscribeAsync made. Called before the credentials are removed
        /// at log out or profile deletion; a failed request is tracked and does not stop those.
        /// </summary>
        public async Task UnsubcribeAsync()
        {
            var device = await CreateDeviceAsync();
            if (device == null)
            {
                return;
            }

            try
            {
                var result = await _bid72Service.UnRegisterForPush(device);
                if (result != null && !result.Result)
                {
                    var properties = Properties(device);
                    properties.Add("ResultMessage", result.ResultMessage);
                    Crashes.TrackError(new InvalidOperationException("The backend refused to unregister the device for push."), properties);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, Properties(device));
            }
        }

        /// <summary>
        /// Null when nobody is logged in or the install id is unknown.
        /// </summary>
        private async Task<PushDevice> CreateDeviceAsync()
        {
            var credentials = await _secureStorageService.GetCredentialsAsync();
            if (string.IsNullOrEmpty(credentials?.Token))
            {
                return null;
            }

            var installId = await AppCenter.GetInstallIdAsync();
            if (installId == null)
            {
                return null;
            }

            return new PushDevice
            {
                PushToken = installId.Value.ToString("D"),
                Platform = Device.RuntimePlatform == Device.Android ? Platforms.Android : Platforms.iOS,
                InstallId = installId.Value
            };
        }

        private static Dictionary<string, string> Properties(PushDevice device)
        {
            return new Dictionary<string, string>
            {
                { "InstallId", device.InstallId.ToString("D") },
                { "Platform", device.Platform.ToString() },
                { "PlayerId", App.CurrentPlayer?.PlayerId.ToString() }
            };
        }
    }
}
