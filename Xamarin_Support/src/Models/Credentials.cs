namespace Xamarin_Support.Models
{
    /// <summary>
    /// What is kept of a logged-in player. Token is what the requests carry.
    /// </summary>
    public class Credentials
    {
        /// <summary>
        /// The e-mail address or nickname the player logged in with.
        /// </summary>
        public string Login { get; set; }

        public string Password { get; set; }

        public string Token { get; set; }

        public int PlayerId { get; set; }
    }
}
