using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Models;

namespace Xamarin_Support.Services
{
    /// <summary>
    /// Keeps key/values in a JSON file, secure-storage.json, in the folder named by the
    /// environment variable DORRANOR_DATA, or else in "dorranor-phone" under the local
    /// application data folder. The file is read once and written on every change.
    /// </summary>
    public class SecureStorageService : ISecureStorageService
    {
        public const string DataFolderVariable = "DORRANOR_DATA";
        public const string FileName = "secure-storage.json";

        private const string CredentialsKey = "credentials";
        private const string AppCenterGuidKey = "appcenter_guid";

        private readonly object _lock = new object();
        private readonly string _filePath;
        private Dictionary<string, string> _values;

        /// <summary>
        /// The one public constructor, so that a container can build it; the folder comes from
        /// DORRANOR_DATA or the default.
        /// </summary>
        public SecureStorageService()
            : this(DefaultFolder())
        {
        }

        private SecureStorageService(string folder)
        {
            _filePath = Path.Combine(folder, FileName);
        }

        /// <summary>
        /// A store kept in the given folder instead.
        /// </summary>
        public static SecureStorageService InFolder(string folder)
        {
            return new SecureStorageService(folder);
        }

        public string FilePath => _filePath;

        public Task SetCredentialsAsync(Credentials credentials)
        {
            Set(CredentialsKey, credentials == null ? null : JsonConvert.SerializeObject(credentials));
            return Task.CompletedTask;
        }

        public Task<Credentials> GetCredentialsAsync()
        {
            var json = Get(CredentialsKey);
            var credentials = json == null ? null : JsonConvert.DeserializeObject<Credentials>(json);
            return Task.FromResult(credentials);
        }

        public Task SetAppCenterGuidAsync(Guid appCenterGuid)
        {
            Set(AppCenterGuidKey, appCenterGuid.ToString());
            return Task.CompletedTask;
        }

        public Task<Guid?> GetAppCenterGuidAsync()
        {
            Guid? result = Guid.TryParse(Get(AppCenterGuidKey), out var guid) ? guid : (Guid?)null;
            return Task.FromResult(result);
        }

        private static string DefaultFolder()
        {
            var folder = Environment.GetEnvironmentVariable(DataFolderVariable);
            if (!string.IsNullOrEmpty(folder))
            {
                return folder;
            }

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dorranor-phone");
        }

        private string Get(string key)
        {
            lock (_lock)
            {
                Load();
                return _values.TryGetValue(key, out var value) ? value : null;
            }
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        private void Set(string key, string value)
        {
            lock (_lock)
            {
                Load();
                if (value == null)
                {
                    _values.Remove(key);
                }
                else
                {
                    _values[key] = value;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
                // Written to a side file first, so a stop half-way never leaves a broken store.
                var tempPath = _filePath + ".tmp";
                File.WriteAllText(tempPath, JsonConvert.SerializeObject(_values, Formatting.Indented));
                File.Move(tempPath, _filePath, true);
            }
        }

        private void Load()
        {
            if (_values != null)
            {
                return;
            }

            _values = File.Exists(_filePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_filePath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }
    }
}
