/*
 * Makes the account calls through IHttpService and turns a missing answer into a "noanswer" result
 * instead of null. A successful login stores the credentials, so later requests carry the token.
 * Register and reset password store nothing. Failures of the HTTP call itself come through as
 * exceptions from IHttpService.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Models;

namespace Xamarin_Support.Services
{
    /// <summary>
    /// ILoginService over IHttpService. The routes and their JSON are listed in ROUTES.md.
    /// </summary>
    public class LoginService : ILoginService
    {
        private readonly IHttpService _httpService;
        private readonly ISecureStorageService _secureStorageService;

        public LoginService(IHttpService httpService, ISecureStorageService secureStorageService)
        {
            _httpService = httpService;
            _secureStorageService = secureStorageService;
        }

        public async Task<TokenModel> LoginAsync(string login, string password)
        {
            // Sent as JSON with the properties Login and Password.
            var model = new { Login = login, Password = password };
            var tokenModel = await _httpService.PostAsync<TokenModel>("api/account/login", model);

            // Null means the server answered with an empty body. A status outside 2xx has already
            // thrown inside IHttpService.
            if (tokenModel == null)
            {
                return new TokenModel { IsValid = false, ErrorMessage = "noanswer" };
            }

            // A login that gives no token is of no use to the following requests.
            if (tokenModel.IsValid && string.IsNullOrEmpty(tokenModel.Token))
            {
                tokenModel.IsValid = false;
                tokenModel.ErrorMessage = "notoken";
            }

            // Nothing is removed on failure, so credentials stored by an earlier login stay in
            // place after a failed attempt.
            if (tokenModel.IsValid)
            {
                await _secureStorageService.SetCredentialsAsync(new Credentials
                {
                    Login = login,
                    Password = password,
                    Token = tokenModel.Token,
                    PlayerId = tokenModel.PlayerId
                });
            }

            return tokenModel;
        }

        public async Task<WebcallResultModel> RegisterAsync(string firstName, string lastName, string nickName, string email, string password, bool termsAccepted, bool newsLetterAccepted)
        {
            // ConfirmPassword always repeats Password. Platform is 1 or 2 from PlatformCode.
            var model = new
            {
                FirstName = firstName,
                LastName = lastName,
                NickName = nickName,
                Email = email,
                Password = password,
                ConfirmPassword = password,
                TermsAccepted = termsAccepted,
                NewsLetterAccepted = newsLetterAccepted,
                Platform = PlatformCode()
            };

            var result = await _httpService.PostAsync<WebcallResultModel>("api/account/register", model);
            // An empty answer becomes Result false with "noanswer", the same code LoginAsync uses.
            return result ?? new WebcallResultModel { Result = false, ResultMessage = "noanswer" };
        }

        public async Task<WebcallResultModel> ResetPasswordAsync(string login)
        {
            var model = new { Login = login };
            var result = await _httpService.PostAsync<WebcallResultModel>("api/account/resetpassword", model);
            return result ?? new WebcallResultModel { Result = false, ResultMessage = "noanswer" };
        }

        /// <summary>
        /// 1 for Android, 2 for any other platform.
        /// </summary>
        private static int PlatformCode()
        {
            // Only Android gives 1. iOS and every other RuntimePlatform give 2.
            return Device.RuntimePlatform == Device.Android ? 1 : 2;
        }
    }
}
