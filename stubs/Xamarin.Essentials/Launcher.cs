// Stand-in for Xamarin.Essentials Launcher: the phone has no browser or mail app, so it prints
// "Launcher: <uri>" to stdout for each URI it is asked to open.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        /// <summary>Throws for a null, empty or non-absolute URI, as the device does.</summary>
        public static Task OpenAsync(string uri)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            Console.Out.WriteLine("Launcher: " + uri.OriginalString);
            Console.Out.Flush();
            return Task.CompletedTask;
        }
    }
}
