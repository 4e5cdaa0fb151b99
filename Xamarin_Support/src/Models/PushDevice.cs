using System;

namespace Xamarin_Support.Models
{
    /// <summary>
    /// A device registered for push messages (body of api/push/subscribe and unsubscribe).
    /// </summary>
    public class PushDevice
    {
        /// <summary>
        /// The token the push provider gave the device.
        /// </summary>
        public string PushToken { get; set; }

        /// <summary>
        /// 1 for Android, 2 for every other platform, as in the other platform fields the app
        /// sends.
        /// </summary>
        public int Platform { get; set; }

        public Guid InstallId { get; set; }
    }
}
