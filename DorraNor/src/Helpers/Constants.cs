using Xamarin.Forms;

namespace DorraNor.Helpers
{
    public static class Constants
    {
        public class Preferences
        {
            /// <summary>
            /// Changing this string loses environment choices already saved under the old key.
            /// </summary>
            public const string SelectedEnvironmentKey = "SelectedEnvironmentKey";
        }

        /// <summary>
        /// Backend addresses the environment picker on LoginPage offers; the first is the default.
        /// </summary>
        public static readonly string[] Environments = { "http://localhost:5000/" };

        /// <summary>
        /// The backend address chosen with the environment picker, else the default.
        /// </summary>
        public static string SelectedEnvironment =>
            Xamarin.Essentials.Preferences.Get(Preferences.SelectedEnvironmentKey, Environments[0]);
    }
}
