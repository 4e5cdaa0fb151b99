/*
 * Drives the login screen. It checks that the email-or-nickname and password fields are non-empty,
 * then calls the login service. On a valid token it loads the player, connects SignalR, subscribes
 * to notifications, and resets navigation to MainPage. Server error codes become localized
 * messages and per-field error flags. Five wrong-password replies send the user to the reset page
 * with a WrongPassword flag. Each time the page is navigated to, OnNavigatedTo clears the
 * messages, flags and counter, and stores the App Center install id.
 */
using DorraNor.AppAnalytics;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Rules;

namespace DorraNor.ViewModels
{
    public class LoginPageViewModel : BindableBase, INavigationAware
    {
        private bool _isBusy;
        /// <summary>
        /// These objects get their non-empty rules in AddValidations. An object assigned later
        /// through the EmailAddress or Password setter has only the rules it brings with it.
        /// </summary>
        private ValidatableObject<string> _emailAddress = new ValidatableObject<string>();
        private ValidatableObject<string> _password = new ValidatableObject<string>();
        /// <summary>
        /// Starts true; SwitchPassword flips it each time it is invoked.
        /// </summary>
        private bool _isPassword = true;


        private string _serverResponse;
        private bool _notValidEmailAddress;
        private bool _notValidPassword;
        private DelegateCommand _switchPasswordCommand;
        private DelegateCommand _resetNotValidateEmailAddressCommand;
        private DelegateCommand _resetNotValidatePasswordCommand;

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly ILoginService _loginService;
        private readonly ISecureStorageService _secureStorageService;
        private readonly IBid72Service _bid72Service;
        private readonly INotificationsService _notificationsService;
        private readonly ISignalRService _signalRService;
        /// <summary>
        /// Counts unknownpassword replies since the page was last navigated to. OnNavigatedTo
        /// resets it to 0, and reaching 5 triggers the reset-password navigation.
        /// </summary>
        private int _wrongPasswordCount = 0;

        public LoginPageViewModel(INavigationService navigationService, IPageDialogService dialogService,
            ILoginService loginService, ISecureStorageService secureStorageService, IBid72Service bid72Service,
            INotificationsService notificationsService, ISignalRService signalRService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _loginService = loginService;
            _secureStorageService = secureStorageService;
            _bid72Service = bid72Service;
            _notificationsService = notificationsService;
            _signalRService = signalRService;

            // Field initializers run before the constructor body, so both ValidatableObject
            // instances already exist when their rules are added.
            AddValidations();

            SwitchPasswordCommand = new DelegateCommand(SwitchPassword);
            ResetNotValidateEmailAddressCommand = new DelegateCommand(ResetNotValidateEmailAddress);
            ResetNotValidatePasswordCommand = new DelegateCommand(ResetNotValidatePassword);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Error state is cleared before the first await, so the page never shows a message
            // left from an earlier visit.
            ServerResponse = "";
            NotValidEmailAddress = false;
            NotValidPassword = false;

            _wrongPasswordCount = 0;

            var installId = await AppCenter.GetInstallIdAsync();

            // The install id is a nullable Guid and is stored only when App Center returns one.
            if (installId != null)
            {
                await _secureStorageService.SetAppCenterGuidAsync(installId.Value);
            }
        }

        public ICommand SignInCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // IsBusy is raised before validation and cleared at the end on every path.
                    // Exceptions from the login sequence are caught below, so they cannot skip the
                    // reset.
                    IsBusy = true;

                    ServerResponse = "";
                    NotValidEmailAddress = false;
                    NotValidPassword = false;

                    // Validate checks both fields without short-circuiting, so an empty email and
                    // an empty password each show their own message.
                    if (Validate())
                    {
                        try
                        {
                            var tokenModel = await _loginService.LoginAsync(EmailAddress.Value, Password.Value);

                            // The order matters: the player is loaded into App.CurrentPlayer
                            // before the SignalR connection and notification subscription. The
                            // absolute "/MainPage" URI then replaces the navigation stack, so Back
                            // does not return to login.
                            if (tokenModel.IsValid)
                            {
                                AnalyticsEvent.Login();
                                App.CurrentPlayer = await _bid72Service.GetPlayerInfo();
                                await _signalRService.Connect();
                                await _notificationsService.SubscribeAsync();

                                await _navigationService.NavigateAsync("/MainPage");
                            }
                            else
                            {
                                // Both unknownnickname and unknownusername mark the email field,
                                // and so does notconfirmed. Only unknownpassword marks the
                                // password field and advances the counter.
                                switch (tokenModel.ErrorMessage)
                                {
                                    case "unknownnickname":
                                    case "unknownusername":
                                        ServerResponse = LocalizationResourceManager.Instance["LoginUnknownUsernameNickname"];
                                        NotValidEmailAddress = true;
                                        break;
                                    case "notconfirmed":
                                        ServerResponse = LocalizationResourceManager.Instance["LoginEmailNotConfirmed"];
                                        NotValidEmailAddress = true;
                                        break;
                                    case "unknownpassword":
                                        ServerResponse = LocalizationResourceManager.Instance["UnknownPassword"];
                                        NotValidPassword = true;
                                        _wrongPasswordCount++;

                                        // For example, the fifth unknownpassword reply raises the
                                        // counter to 5. The field flag is cleared, and
                                        // ResetPasswordPage is pushed with WrongPassword=true and
                                        // animation off. The counter is not reset here;
                                        // OnNavigatedTo resets it when this page is navigated to
                                        // again.
                                        if (_wrongPasswordCount >= 5)
                                        {
                                            NotValidPassword = false;
                                            
                                            NavigationParameters navigationParameters = new NavigationParameters
                                            {
                                                { "WrongPassword", true }
                                            };

                                            await _navigationService.NavigateAsync("ResetPasswordPage", navigationParameters, null, false);
                                        }

                                        break;
                                    // Any other code, including a null ErrorMessage, shows the
                                    // generic login alert.
                                    default:
                                        await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"], LocalizationResourceManager.Instance["LoginError"], LocalizationResourceManager.Instance["OK"]);
                                        break;
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // Failures are only reported to App Center Crashes. The user sees no
                            // message, and IsBusy is still cleared below.
                            Crashes.TrackError(exception);
                        }
                    }

                    IsBusy = false;
                });
            }
        }

        public ICommand RegisterCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.NavigateAsync("RegisterPage");
                });
            }
        }

        public ICommand ResetPasswordCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.NavigateAsync("ResetPasswordPage");
                });
            }
        }




        private void SwitchPassword()
        {
            IsPassword = !IsPassword;
        }

        private void ResetNotValidateEmailAddress()
        {
            NotValidEmailAddress = false;
        }

        private void ResetNotValidatePassword()
        {
            NotValidPassword = false;
        }

        /// <summary>
        /// Both checks run before their results are combined, so each field updates its own error
        /// state on every attempt.
        /// </summary>
        private bool Validate()
        {
            var isValidEmailAddress = ValidateEmailAddress();
            var isValidPassword = ValidatePassword();

            return isValidEmailAddress && isValidPassword;
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public ValidatableObject<string> EmailAddress
        {
            get => _emailAddress;
            set
            {
                if (Equals(_emailAddress, value))
                {
                    return;
                }

                _emailAddress = value;
                // Bindings are notified to re-read ValidateEmailAddressCommand along with the
                // property. Password does the same with ValidatePasswordCommand.
                OnPropertyChanged(nameof(ValidateEmailAddressCommand));
                OnPropertyChanged();
            }
        }

        public ValidatableObject<string> Password
        {
            get => _password;
            set
            {
                if (Equals(_password, value))
                {
                    return;
                }

                _password = value;
                OnPropertyChanged(nameof(ValidatePasswordCommand));
                OnPropertyChanged();
            }
        }

        public bool IsPassword
        {
            get => _isPassword;
            set
            {
                if (_isPassword == value)
                {
                    return;
                }
                _isPassword = value;
                OnPropertyChanged();
            }
        }

        public string ServerResponse
        {
            get => _serverResponse;
            set
            {
                if (string.Equals(_serverResponse, value, StringComparison.Ordinal))
                {
                    return;
                }
                _serverResponse = value;
                OnPropertyChanged();
            }
        }

        public bool NotValidEmailAddress
        {
            get => _notValidEmailAddress;
            set
            {
                if (_notValidEmailAddress == value)
                {
                    return;
                }
                _notValidEmailAddress = value;
                OnPropertyChanged();
            }
        }

        public bool NotValidPassword
        {
            get => _notValidPassword;
            set
            {
                if (_notValidPassword == value)
                {
                    return;
                }
                _notValidPassword = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand SwitchPasswordCommand
        {
            get => _switchPasswordCommand;
            set
            {
                if (Equals(_switchPasswordCommand, value))
                {
                    return;
                }

                _switchPasswordCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand ResetNotValidateEmailAddressCommand
        {
            get => _resetNotValidateEmailAddressCommand;
            set
            {
                if (Equals(_resetNotValidateEmailAddressCommand, value))
                {
                    return;
                }

                _resetNotValidateEmailAddressCommand = value;
                OnPropertyChanged();
            }
        }

        public DelegateCommand ResetNotValidatePasswordCommand
        {
            get => _resetNotValidatePasswordCommand;
            set
            {
                if (Equals(_resetNotValidatePasswordCommand, value))
                {
                    return;
                }

                _resetNotValidatePasswordCommand = value;
                OnPropertyChanged();
            }
        }

        

        /// <summary>
        /// Each read returns a new Command that validates only this field and discards the result,
        /// leaving the outcome in EmailAddress's own state.
        /// </summary>
        public ICommand ValidateEmailAddressCommand
        {
            get
            {
                return new Command(() =>
                {
                    ValidateEmailAddress();
                });
            }
        }

        public ICommand ValidatePasswordCommand
        {
            get
            {
                return new Command(() =>
                {
                    ValidatePassword();
                });
            }
        }

        private bool ValidateEmailAddress()
        {
            return EmailAddress.Validate();
        }

        private bool ValidatePassword()
        {
            return Password.Validate();
        }

        /// <summary>
        /// Messages are fetched from the localization manager once, at construction, so they keep
        /// the language that was active when this view model was created.
        /// </summary>
        private void AddValidations()
        {
            EmailAddress.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["EmailAddressOrNickNameRequired"]
            });
            
            Password.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["PasswordRequired"]
            });
        }
    }
}
