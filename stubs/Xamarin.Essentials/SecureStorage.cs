// Stand-in for Xamarin.Essentials SecureStorage: values kept in secure-storage.json in the phone's
// data folder, readable by the owner only (no keychain here), so they survive restarts.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly KeyValueFile Store = new KeyValueFile("secure-storage.json", ownerOnly: true);

        /// <summary>The stored value, or null when the key was never set.</summary>
        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            return Task.FromResult(Store.Read(values => values.TryGetValue(key, out var value) ? value : null));
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            Store.Change(values => values[key] = value);
            return Task.CompletedTask;
        }

        /// <summary>True when the key was there.</summary>
        public static bool Remove(string key) => Store.Change(values => values.Remove(key));

        public static void RemoveAll() => Store.Change(values => { values.Clear(); return true; });
    }
}
