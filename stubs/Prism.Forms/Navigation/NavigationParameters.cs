// Stand-in for the Prism library, written for this project: navigation parameters and the navigation mode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Navigation
{
    /// <summary>How the page that receives the parameters was reached.</summary>
    public enum NavigationMode
    {
        /// <summary>The page was revealed by going back to it.</summary>
        Back,
        /// <summary>The page was created by this navigation (or its tab was selected).</summary>
        New,
    }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        int Count { get; }

        /// <summary>The first value stored under the key, or null when there is none.</summary>
        object this[string key] { get; }

        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    /// <summary>Keys and values handed from one page to another; keys compare without case.</summary>
    public class NavigationParameters : INavigationParameters
    {
        readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        /// <summary>Set by the navigation service on the copy each page receives.</summary>
        internal NavigationMode? Mode { get; set; }

        public int Count => _entries.Count;

        public object this[string key]
        {
            get
            {
                foreach (var entry in _entries)
                {
                    if (string.Equals(entry.Key, key, StringComparison.OrdinalIgnoreCase))
                    {
                        return entry.Value;
                    }
                }

                return null;
            }
        }

        public void Add(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return _entries.Any(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The value under the key converted to T; default(T) when the key is missing.</summary>
        public T GetValue<T>(string key)
        {
            return TryGetValue(key, out T value) ? value : default(T);
        }

        /// <summary>True when the key is present and its value is a T.</summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries)
            {
                if (string.Equals(entry.Key, key, StringComparison.OrdinalIgnoreCase) && TryConvert(entry.Value, out value))
                {
                    return true;
                }
            }

            value = default(T);
            return false;
        }

        static bool TryConvert<T>(object raw, out T value)
        {
            value = default(T);
            if (raw is T typed)
            {
                value = typed;
                return true;
            }

            // null is a valid value for reference and nullable types only.
            return raw == null && (!typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>
        /// How the page was reached, as set by the navigation service on the parameters it hands to a
        /// page. Parameters that did not come from a navigation carry no mode.
        /// </summary>
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters)
        {
            if (parameters is NavigationParameters own && own.Mode.HasValue)
            {
                return own.Mode.Value;
            }

            throw new InvalidOperationException("These navigation parameters did not come from a navigation, so they carry no NavigationMode.");
        }
    }
}
