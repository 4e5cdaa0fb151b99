// Stand-in for Microsoft.AppCenter: no telemetry service here. The install id is one Guid kept
// for the life of the phone in the file "appcenter-install-id" in the phone's data folder.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static readonly object Gate = new object();

        /// <summary>The phone's install id, made on first call and kept in the data folder.</summary>
        public static Task<Guid?> GetInstallIdAsync()
        {
            lock (Gate)
            {
                var path = Path.Combine(FileSystem.AppDataDirectory, "appcenter-install-id");
                if (File.Exists(path) && Guid.TryParse(File.ReadAllText(path).Trim(), out var kept))
                    return Task.FromResult<Guid?>(kept);
                var made = Guid.NewGuid();
                File.WriteAllText(path, made.ToString("D"));
                return Task.FromResult<Guid?>(made);
            }
        }
    }
}
