// Stand-in for Xamarin.Essentials Connectivity: the phone stand-in is always online (its backend
// is on this machine), so it reports Internet and the connectivity never changes.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        private static readonly object Gate = new object();
        private static EventHandler<ConnectivityChangedEventArgs> _changed;

        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;

        /// <summary>Kept for subscribers; never raised because the access never changes.</summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add { lock (Gate) _changed += value; }
            remove { lock (Gate) _changed -= value; }
        }
    }
}
