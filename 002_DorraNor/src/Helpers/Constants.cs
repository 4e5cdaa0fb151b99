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
    }
}
