// Stand-in for the Prism library, written for this project: navigation parameters and the navigation mode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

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

        IEnumerable<string> Keys { get; }

        /// <summary>The first value stored under the key, or null when there is none.</summary>
        object this[string key] { get; }

        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    /// <summary>Keys and values handed from one page to another; keys compare without case, as in a query string.</summary>
    public class NavigationParameters : INavigationParameters
    {
        readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public NavigationParameters()
        {
        }

        /// <summary>Reads a query such as "?a=1&amp;b=two" (the leading '?' is optional); values stay strings.</summary>
        public NavigationParameters(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }

            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                Add(Uri.UnescapeDataString(key.Replace('+', ' ')), Uri.UnescapeDataString(value.Replace('+', ' ')));
            }
        }

        /// <summary>Set by the navigation service on the copy each page receives.</summary>
        internal NavigationMode? Mode { get; set; }

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(e => e.Key).ToList();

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

        /// <summary>True when the key is present and its value is (or converts to) a T.</summary>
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

            if (raw == null)
            {
                // null is a valid value for reference and nullable types only.
                return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            }

            // Values read from a query string are strings: convert them to simple types.
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (target.IsEnum)
                {
                    value = (T)Enum.Parse(target, raw.ToString(), true);
                    return true;
                }

                if (raw is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    value = (T)Convert.ChangeType(raw, target, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (OverflowException)
            {
            }

            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>The parameters as a query string, "?key=value&amp;key2=value2" (empty when there are none).</summary>
        public override string ToString()
        {
            if (_entries.Count == 0)
            {
                return string.Empty;
            }

            var text = new StringBuilder("?");
            for (int i = 0; i < _entries.Count; i++)
            {
                if (i > 0)
                {
                    text.Append('&');
                }

                text.Append(Uri.EscapeDataString(_entries[i].Key));
                text.Append('=');
                text.Append(Uri.EscapeDataString(Convert.ToString(_entries[i].Value, CultureInfo.InvariantCulture) ?? string.Empty));
            }

            return text.ToString();
        }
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
