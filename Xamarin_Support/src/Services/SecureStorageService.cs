/*
 * Keeps values as strings in Xamarin.Essentials SecureStorage. Credentials are stored as JSON and
 * read back into a Credentials object. A null value removes the key instead of writing it.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Models;

namespace Xamarin_Support.Services
{
    /// <summary>
    /// Keeps the login credentials and the install id in the device's secure storage.
    /// </summary>
    public class SecureStorageService : ISecureStorageService
    {
        private const string CredentialsKey = "credentials";
        private const string AppCenterGuidKey = "appcenter_guid";

        public Task SetCredentialsAsync(Credentials credentials)
        {
            // Null credentials reach SetAsync as null, which removes the key; this is the logout
            // path.
            return SetAsync(CredentialsKey, credentials == null ? null : JsonConvert.SerializeObject(credentials));
        }

        public async Task<Credentials> GetCredentialsAsync()
        {
            var json = await SecureStorage.GetAsync(CredentialsKey);
            // SecureStorage gives null for a missing key, which becomes null credentials.
            return json == null ? null : JsonConvert.DeserializeObject<Credentials>(json);
        }

        public Task SetAppCenterGuidAsync(Guid appCenterGuid)
        {
            // Stored in Guid's default form, for example "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
            return SetAsync(AppCenterGuidKey, appCenterGuid.ToString());
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        private static Task SetAsync(string key, string value)
        {
            if (value != null)
            {
                return SecureStorage.SetAsync(key, value);
            }

            // Remove is synchronous, so a finished task is returned to keep the async signature.
            SecureStorage.Remove(key);
            return Task.CompletedTask;
        }
    }
}
