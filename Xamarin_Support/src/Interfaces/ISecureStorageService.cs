using System;
using System.Threading.Tasks;
using Xamarin_Support.Models;

namespace Xamarin_Support.Interfaces
{
    /// <summary>
    /// Keeps the logged-in player's credentials and the install id between runs.
    /// </summary>
    public interface ISecureStorageService
    {
        /// <summary>
        /// Stores the credentials; null removes them, which is how the app logs out.
        /// </summary>
        Task SetCredentialsAsync(Credentials credentials);

        /// <summary>
        /// The stored credentials, or null when nobody is logged in.
        /// </summary>
        Task<Credentials> GetCredentialsAsync();

        Task SetAppCenterGuidAsync(Guid appCenterGuid);
    }
}
