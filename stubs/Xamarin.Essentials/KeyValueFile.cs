// Stand-in helper for Xamarin.Essentials Preferences and SecureStorage: a JSON file of string
// keys and values in the phone's data folder, read and rewritten whole on each call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    internal sealed class KeyValueFile
    {
        private static readonly object Gate = new object();
        private readonly string _fileName;
        private readonly bool _private;

        public KeyValueFile(string fileName, bool ownerOnly)
        {
            _fileName = fileName;
            _private = ownerOnly;
        }

        public string PathOnDisk => Path.Combine(FileSystem.AppDataDirectory, _fileName);

        public T Read<T>(Func<Dictionary<string, string>, T> read)
        {
            lock (Gate)
                return read(Load());
        }

        public T Change<T>(Func<Dictionary<string, string>, T> change)
        {
            lock (Gate)
            {
                var values = Load();
                var result = change(values);
                Save(values);
                return result;
            }
        }

        private Dictionary<string, string> Load()
        {
            var path = PathOnDisk;
            if (!File.Exists(path))
                return new Dictionary<string, string>(StringComparer.Ordinal);
            var text = File.ReadAllText(path);
            if (string.IsNullOrWhiteSpace(text))
                return new Dictionary<string, string>(StringComparer.Ordinal);
            var values = JsonSerializer.Deserialize<Dictionary<string, string>>(text);
            return new Dictionary<string, string>(values ?? new Dictionary<string, string>(), StringComparer.Ordinal);
        }

        private void Save(Dictionary<string, string> values)
        {
            var path = PathOnDisk;
            var temporary = path + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
            // On Windows the ownerOnly flag is ignored and the file keeps its default permissions.
            // Elsewhere only the Unix 0600 mode restricts the plain JSON, whereas device
            // SecureStorage encrypts values through the platform keystore or keychain.
            if (_private && !OperatingSystem.IsWindows())
                File.SetUnixFileMode(temporary, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            File.Move(temporary, path, overwrite: true);
        }
    }
}
