// Stand-in for Microsoft.AppCenter: no telemetry service here. The install id is one Guid kept
// for the life of the phone in the file "appcenter-install-id" in the phone's data folder.
using System;
using System.IO;
using System.Threading.Tasks;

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
                var path = Path.Combine(DataFolder(), "appcenter-install-id");
                if (File.Exists(path) && Guid.TryParse(File.ReadAllText(path).Trim(), out var kept))
                    return Task.FromResult<Guid?>(kept);
                var made = Guid.NewGuid();
                File.WriteAllText(path, made.ToString("D"));
                return Task.FromResult<Guid?>(made);
            }
        }

        /// <summary>
        /// The phone's data folder, found the same way as Xamarin.Essentials.FileSystem.AppDataDirectory
        /// in that stand-in: DORRANOR_DATA, else "dorranor-phone" under local application data.
        /// </summary>
        private static string DataFolder()
        {
            var folder = Environment.GetEnvironmentVariable("DORRANOR_DATA");
            if (string.IsNullOrWhiteSpace(folder))
            {
                var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                if (string.IsNullOrEmpty(local))
                    local = Path.GetTempPath();
                folder = Path.Combine(local, "dorranor-phone");
            }
            folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
