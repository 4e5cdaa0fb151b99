// Stand-in for Xamarin.Essentials FileSystem: the phone's data folder on this machine.
// The folder is DORRANOR_DATA when that variable is set, else "dorranor-phone" under the user's
// local application data folder. Microsoft.AppCenter's stand-in keeps its install id here too.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        internal const string DataFolderVariable = "DORRANOR_DATA";

        /// <summary>The phone's data folder, created on first use. Read anew on every call.</summary>
        public static string AppDataDirectory
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(DataFolderVariable);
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

        /// <summary>A "cache" folder inside the data folder, created on first use.</summary>
        public static string CacheDirectory
        {
            get
            {
                var folder = Path.Combine(AppDataDirectory, "cache");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
