namespace Xamarin_Support.Models
{
    /// <summary>
    /// Answer of the login route.
    /// </summary>
    public class TokenModel
    {
        public bool IsValid { get; set; }

        /// <summary>
        /// Error code when IsValid is false, e.g. "unknownpassword".
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Bearer token for the following requests when IsValid is true.
        /// </summary>
        public string Token { get; set; }

        public int PlayerId { get; set; }
    }
}
