/*
 * Backs a password-reset screen that takes one required input and asks the login service to start
 * a reset. Navigation can arrive with a WrongPassword parameter, which turns on a flag for the
 * screen. A successful reset request clears that flag and sets ResetNotInitiated to false, while
 * failures put the server or exception message in ServerResponse. ResetInitiated is the inverse of
 * ResetNotInitiated and is announced from the same setter, so bindings see both change together.
 */
using System;
using System.Windows.Input;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Rules;
using DorraNor.AppLogging.Interfaces;
using DorraNor.Helpers;
using Prism.Services;
using DorraNor.Extensions;
using Microsoft.AppCenter.Crashes;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// 
    /// ResetPasswordPageViewModel
    /// 
    /// </summary>
    public class ResetPasswordPageViewModel : BindableBase, INavigationAware
    {
        #region Members

        private readonly INavigationService _navigationService;
        private readonly ILoginService _loginService;

        private bool _isBusy;
        private string _serverResponse;
        private ValidatableObject<string> _emailAddress = new ValidatableObject<string>();

        /// <summary>
        /// Set from navigation parameters and cleared only by a successful reset request.
        /// </summary>
        private bool _wrongPasswordFiveTimes;
        /// <summary>
        /// Starts true and goes false once a reset request succeeds; nothing in this class sets it
        /// back to true.
        /// </summary>
        private bool _resetNotInitiated = true;

        #endregion

        #region Ctor

        public ResetPasswordPageViewModel(INavigationService navigationService,
                                      ILoginService loginService)
        {
            _navigationService = navigationService;
            _loginService = loginService;

            // The only rule is non-empty, so any text, not just a well-formed email address, can
            // be sent to ResetPasswordAsync.
            EmailAddress.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["EmailAddressOrNickNameRequired"]
            });
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// On navigated From
        /// </summary>
        /// <param name="parameters"></param>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            //nop
        }

        /// <summary>
        /// On navigated To
        /// </summary>
        /// <param name="parameters"></param>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // check if navigated as a return when wrong password 5 times
            if (parameters != null && parameters.Count > 0 && parameters["WrongPassword"] != null)
            {
                // Only the presence of a non-null WrongPassword value counts, not its content;
                // arriving without it leaves an earlier true value in place.
                WrongPasswordFiveTimes = true;
            }
        }

        #endregion

        #region Commands

        public ICommand ResetPasswordCommand => new Command(async () =>
                                                                                {
                                                                                    // The busy state and the previous message are reset
                                                                                    // before validating.
                                                                                    IsBusy = true;
                                                                                    ServerResponse = "";

                                                                                    try
                                                                                    {
                                                                                        // Validate both runs the rule and gates the call; an
                                                                                        // empty input skips the service and sets no message
                                                                                        // here.
                                                                                        if (EmailAddress.Validate())
                                                                                        {
                                                                                            var result = await _loginService.ResetPasswordAsync(EmailAddress.Value);

                                                                                            if (result.Result)
                                                                                            {
                                                                                                // Success switches the screen to its initiated state
                                                                                                // and drops the wrong-password flag.
                                                                                                ResetNotInitiated = false;
                                                                                                WrongPasswordFiveTimes = false;
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                // On rejection the server's text is shown as
                                                                                                // returned, without localization.
                                                                                                ServerResponse = result.ResultMessage;
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                    catch (Exception ex)
                                                                                    {
                                                                                        // Errors are reported to App Center and their
                                                                                        // message is shown; IsBusy is still cleared below.
                                                                                        Crashes.TrackError(ex);
                                                                                        // The exception message goes straight into
                                                                                        // ServerResponse rather than into an alert.
                                                                                        ServerResponse = ex.Message;
                                                                                    }

                                                                                    // Runs once the try and catch blocks finish,
                                                                                    // including when the input is empty.
                                                                                    IsBusy = false;
                                                                                });

        public ICommand GoBackCommand => new Command(async () =>
        {
            // Navigate Back
            await _navigationService.GoBackAsync();
        });

        #endregion

        #region Validation Commands

        /// <summary>
        /// Runs the same rule that ResetPasswordCommand checks, without calling the service.
        /// </summary>
        public ICommand ValidateInputCommand =>
            new Command(() => EmailAddress.Validate());

        #endregion

        #region Properties

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public string ServerResponse
        {
            get => _serverResponse;
            set
            {
                if (string.Equals(_serverResponse, value, StringComparison.Ordinal)) return;
                _serverResponse = value;
                OnPropertyChanged(nameof(ServerResponse));
            }
        }

        public ValidatableObject<string> EmailAddress
        {
            get => _emailAddress;
            set
            {
                if (Equals(_emailAddress, value)) return;
                _emailAddress = value;
                // Replacing the input also announces ValidateInputCommand, whose getter builds a
                // new Command on each read.
                OnPropertyChanged(nameof(ValidateInputCommand));
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        public bool WrongPasswordFiveTimes
        {
            get => _wrongPasswordFiveTimes;
            set
            {
                if (_wrongPasswordFiveTimes == value) return;
                _wrongPasswordFiveTimes = value;
                OnPropertyChanged(nameof(WrongPasswordFiveTimes));
            }
        }

        /// <summary>
        /// A computed inverse with no field of its own; its change is raised by the
        /// ResetNotInitiated setter.
        /// </summary>
        public bool ResetInitiated => !ResetNotInitiated;

        public bool ResetNotInitiated
        {
            get => _resetNotInitiated;
            set
            {
                if (_resetNotInitiated == value) return;
                _resetNotInitiated = value;
                OnPropertyChanged(nameof(ResetInitiated));
                OnPropertyChanged(nameof(ResetNotInitiated));
            }
        }

        #endregion
    }
}
