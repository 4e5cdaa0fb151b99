using System.Threading.Tasks;
using Xamarin_Support.Models;

namespace Xamarin_Support.Interfaces
{
    /// <summary>
    /// Account calls: log in, register and reset password.
    /// </summary>
    public interface ILoginService
    {
        /// <summary>
        /// Logs in with an e-mail address or a nickname. On success the token and the
        /// credentials are stored through ISecureStorageService, so later requests carry the
        /// token. On failure IsValid is false and ErrorMessage holds the server's code
        /// ("unknownusername", "unknownnickname", "notconfirmed", "unknownpassword", ...).
        /// </summary>
        Task<TokenModel> LoginAsync(string login, string password);

        /// <summary>
        /// Registers a new player. Result tells whether the account was made; ResultMessage is
        /// the nickname the server gave when it changed it, or the error code when it failed.
        /// Nothing is stored: the caller logs in afterwards.
        /// </summary>
        Task<WebcallResultModel> RegisterAsync(string firstName, string lastName, string nickName, string email, string password, bool termsAccepted, bool newsLetterAccepted);

        /// <summary>
        /// Asks the server to send a reset mail for an e-mail address or nickname.
        /// </summary>
        Task<WebcallResultModel> ResetPasswordAsync(string login);
    }
}
