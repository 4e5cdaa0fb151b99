// Stand-in for Xamarin.Essentials Preferences: string settings kept in preferences.json in the
// phone's data folder (FileSystem.AppDataDirectory), so they survive restarts.
namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly KeyValueFile Store = new KeyValueFile("preferences.json", ownerOnly: false);

        public static string Get(string key, string defaultValue)
            => Store.Read(values => values.TryGetValue(key, out var value) ? value : defaultValue);

        /// <summary>A null value removes the key, as on the device.</summary>
        public static void Set(string key, string value)
            => Store.Change(values =>
            {
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                return true;
            });

        public static void Remove(string key) => Store.Change(values => values.Remove(key));
    }
}
