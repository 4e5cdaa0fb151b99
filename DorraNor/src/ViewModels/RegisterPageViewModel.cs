/*
 * Backs a sign-up screen in which five text inputs are checked by validation rules, their results
 * are mirrored into per-field flags, and those flags plus the terms checkbox decide IsFormValid.
 * Any PropertyChanged raised by one of the five inputs refreshes all five flags, and each flag
 * setter also announces IsFormValid so bindings recompute it. RegisterCommand registers, logs in
 * with the same email and password, loads the player, connects SignalR, subscribes to
 * notifications and navigates to the main page, stopping at the first failed step. Server
 * rejection codes become an inline message plus a flag that marks the email or nickname input.
 */
using System;
using System.Windows.Input;
using AutoMapper;
using DorraNor.AppAnalytics;
using DorraNor.AppLogging.Interfaces;
using DorraNor.Enums;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using Microsoft.AppCenter.Crashes;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin_Support.Models;
using Xamarin_Support.Rules;
using DorraNor.Extensions;
using DorraNor.Models;
using Xamarin_Support.Interfaces;

namespace DorraNor.ViewModels
{
    /// <summary>  
    ///   
    /// RegisterPageViewModel
    ///   
    /// </summary>  
    public class RegisterPageViewModel : BindableBase, INavigationAware
    {
        #region Members

        /// <summary>
        /// Each input wraps a string value with its own rule list; the rules are added in
        /// AddValidations, and PropertyChanged on these instances drives the validity flags below.
        /// </summary>
        private ValidatableObject<string> _firstName = new ValidatableObject<string>();
        private ValidatableObject<string> _lastName = new ValidatableObject<string>();
        private ValidatableObject<string> _nickName = new ValidatableObject<string>();
        private ValidatableObject<string> _emailAddress = new ValidatableObject<string>();
        private ValidatableObject<string> _password = new ValidatableObject<string>();

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly ILoginService _loginService;
        private readonly IBid72Service _bid72Service;
        private readonly INotificationsService _notificationsService;
        private readonly ISignalRService _signalRService;

        /// <summary>
        /// Image names for the two checkbox states, shared by the newsletter and the terms
        /// checkbox.
        /// </summary>
        private const string UNCHECKED = "unchecked.png";
        private const string CHECKED = "checked.png";

        /// <summary>
        /// Mirrors of each input's IsValid. All start false, so IsFormValid stays false until every
        /// input has raised PropertyChanged while valid and the terms box is ticked.
        /// </summary>
        private bool _isLastNameValid;
        private bool _isFirstNameValid;
        private bool _isEmailAddressValid;
        private bool _isNickNameValid;
        private bool _isPasswordValid;
        private bool _isBusy;
        /// <summary>
        /// Set on the first OnNavigatedTo so that its initialisation runs once per instance.
        /// </summary>
        private bool _init;
        private string _checkNewsLetterImage;
        private bool _checkedNewsLetterStatus;
        private bool _checkedTermsStatus;
        /// <summary>
        /// Starts true; SwitchPasswordCommand flips it each time it runs.
        /// </summary>
        private bool _isPassword = true;
        private string _serverResponse;
        private bool _notValidEmailAddress;
        private bool _notValidNickName;

        #endregion

        #region Ctor

        public RegisterPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService,
            ILoginService loginService, 
            IBid72Service bid72Service,
            INotificationsService notificationsService,
            ISignalRService signalRService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _loginService = loginService;
            _bid72Service = bid72Service;
            _notificationsService = notificationsService;
            _signalRService = signalRService;

            AddValidations();

            // One handler serves all five inputs: whichever input changes, every flag is
            // recomputed, so the sender and property name are not used.
            LastName.PropertyChanged += LabelOnPropertyChanged;
            FirstName.PropertyChanged += LabelOnPropertyChanged;
            EmailAddress.PropertyChanged += LabelOnPropertyChanged;
            NickName.PropertyChanged += LabelOnPropertyChanged;
            Password.PropertyChanged += LabelOnPropertyChanged;
        }

        #endregion

        #region private methods

        private void LabelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {   
            // A flag whose value has not changed returns early in its setter, so only flags that
            // really changed raise notifications.
            IsLastNameValid = LastName.IsValid;
            IsFirstNameValid = FirstName.IsValid;
            IsEmailAddressValid = EmailAddress.IsValid;
            IsNickNameValid = NickName.IsValid;
            IsPasswordValid = Password.IsValid;
        }

        /// <summary>
        /// On Navigated from
        /// </summary>
        /// <param name="parameters"></param>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // nop    
        }

        /// <summary>
        /// On Navigated To
        /// </summary>
        /// <param name="parameters"></param>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Later navigations back to this page keep the current newsletter image and server
            // message.
            if (_init) return;
            _init = true;
            // Until this runs the newsletter image is null; from here on CheckedNewsLetterCommand
            // keeps it in step with CheckedNewsLetterStatus.
            CheckNewsLetterImage = UNCHECKED;

            ServerResponse = "";
        }

        private void AddValidations()
        {   
            // Each message is read from LocalizationResourceManager once, when its rule is
            // created, and stored as a plain string on the rule.
            FirstName.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["FirstNameRequired"]
            });
            LastName.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["LastNameRequired"]
            });
            NickName.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["NickNameRequired"]
            });
            // Email and password each carry a non-empty rule followed by a format rule, while the
            // name inputs carry only the non-empty rule.
            EmailAddress.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["EmailAddressRequired"]
            });
            EmailAddress.Validations.Add(new EmailRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["EmailAddressNotValid"]
            });
            Password.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["PasswordRequired"]
            });
            Password.Validations.Add(new PasswordRule<string>
            {
                ValidationMessage = LocalizationResourceManager.Instance["PasswordNotValid"]
            });
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Each validity setter also announces IsFormValid, because IsFormValid is computed and has
        /// no setter of its own to raise the change.
        /// </summary>
        public bool IsLastNameValid
        {
            get => _isLastNameValid;
            set
            {
                if (_isLastNameValid == value) return;
                _isLastNameValid = value;
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(IsLastNameValid));
            }
        }

        public bool IsFirstNameValid
        {
            get => _isFirstNameValid;
            set
            {
                if (_isFirstNameValid == value) return;
                _isFirstNameValid = value;
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(IsFirstNameValid));
            }
        }

        public bool IsNickNameValid
        {
            get => _isNickNameValid;
            set
            {
                if (_isNickNameValid == value) return;
                _isNickNameValid = value;
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(IsNickNameValid));
            }
        }

        public bool IsEmailAddressValid
        {
            get => _isEmailAddressValid;
            set
            {
                if (_isEmailAddressValid == value) return;
                _isEmailAddressValid = value;
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(IsEmailAddressValid));
            }
        }

        public bool IsPasswordValid
        {
            get => _isPasswordValid;
            set
            {
                if (_isPasswordValid == value) return;
                _isPasswordValid = value;
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(IsPasswordValid));
            }
        }
        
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

        /// <summary>
        /// Input setters also announce the matching Validate command; because each command getter
        /// builds a new Command, a refreshed binding receives a fresh instance.
        /// </summary>
        public ValidatableObject<string> FirstName
        {
            get => _firstName;
            set
            {
                if (Equals(_firstName, value)) return;
                _firstName = value;
                OnPropertyChanged(nameof(ValidateFirstNameCommand));
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public ValidatableObject<string> LastName
        {
            get => _lastName;
            set
            {
                if (Equals(_lastName, value)) return;
                _lastName = value;
                OnPropertyChanged(nameof(ValidateLastNameCommand));
                OnPropertyChanged(nameof(LastName));
            }
        }

        public ValidatableObject<string> NickName
        {
            get => _nickName;
            set
            {
                if (Equals(_nickName, value)) return;
                _nickName = value;
                OnPropertyChanged(nameof(ValidateNickNameCommand));
                OnPropertyChanged(nameof(NickName));
            }
        }

        public ValidatableObject<string> EmailAddress
        {
            get => _emailAddress;
            set
            {
                if (Equals(_emailAddress, value)) return;
                _emailAddress = value;
                OnPropertyChanged(nameof(ValidateEmailAddressCommand));
                OnPropertyChanged(nameof(EmailAddress));
            }
        }


        public ValidatableObject<string> Password
        {
            get => _password;
            set
            {
                if (Equals(_password, value)) return;
                _password = value;
                OnPropertyChanged(nameof(ValidatePasswordCommand));
                OnPropertyChanged(nameof(Password));
            }
        }

        
        public string CheckNewsLetterImage
        {
            get => _checkNewsLetterImage;
            set
            {
                // The ordinal comparison means only an exact change in the string raises a
                // notification.
                if (string.Equals(_checkNewsLetterImage, value, StringComparison.Ordinal)) return;
                _checkNewsLetterImage = value;
                OnPropertyChanged(nameof(CheckNewsLetterImage));
            }
        }

        /// <summary>
        /// Holds the newsletter choice passed to RegisterAsync; it plays no part in IsFormValid.
        /// </summary>
        public bool CheckedNewsLetterStatus
        {
            get => _checkedNewsLetterStatus;
            set
            {
                if (_checkedNewsLetterStatus == value) return;
                _checkedNewsLetterStatus = value;
                OnPropertyChanged(nameof(CheckedNewsLetterCommand));
                OnPropertyChanged(nameof(CheckedNewsLetterStatus));
            }
        }
        
        /// <summary>
        /// Derived from CheckedTermsStatus rather than stored, so its change notification comes
        /// only from that setter.
        /// </summary>
        public string CheckTermsImage
        {
            get
            {
                return !CheckedTermsStatus ? UNCHECKED : CHECKED;
            }
        }

        /// <summary>
        /// Ticking the terms is required for registration, so this setter announces IsFormValid
        /// together with the derived image and command.
        /// </summary>
        public bool CheckedTermsStatus
        {
            get => _checkedTermsStatus;
            set
            {
                if (_checkedTermsStatus == value) return;
                _checkedTermsStatus = value;
                OnPropertyChanged(nameof(CheckTermsImage));
                OnPropertyChanged(nameof(IsFormValid));
                OnPropertyChanged(nameof(CheckedTermsCommand));
                OnPropertyChanged(nameof(CheckedTermsStatus));
            }
        }


        public bool IsPassword
        {
            get => _isPassword;
            set
            {
                if (_isPassword == value) return;
                _isPassword = value;
                OnPropertyChanged(nameof(SwitchPasswordCommand));
                OnPropertyChanged(nameof(IsPassword));
            }
        }

        /// <summary>
        /// Worked case: with all five inputs valid but the terms unticked the result is false;
        /// ticking the terms makes it true without touching the inputs.
        /// </summary>
        public bool IsFormValid => IsFirstNameValid && IsLastNameValid && IsNickNameValid && IsEmailAddressValid && IsPasswordValid && CheckedTermsStatus;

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

        /// <summary>
        /// Set after a duplicate or invalid email response from the server, and cleared at each
        /// register attempt and by ResetNotValidateEmailAddressCommand.
        /// </summary>
        public bool NotValidEmailAddress
        {
            get => _notValidEmailAddress;
            set
            {
                if (_notValidEmailAddress == value) return;
                _notValidEmailAddress = value;
                OnPropertyChanged(nameof(NotValidEmailAddress));
            }
        }

        public bool NotValidNickName
        {
            get => _notValidNickName;
            set
            {
                if (_notValidNickName == value) return;
                _notValidNickName = value;
                OnPropertyChanged(nameof(NotValidNickName));
            }
        }

        #endregion

        #region Public Commands

        /// <summary>  
        /// RegisterCommand  
        /// </summary>  
        public ICommand RegisterCommand => new Command(async () =>  
        {
            // The previous outcome is cleared first so that stale results from an earlier attempt
            // are not shown during this one.
            IsBusy = true;
            ServerResponse = "";
            NotValidEmailAddress = false;
            NotValidNickName = false;

            try
            {
                // When the form is invalid nothing is sent, and control falls through to the
                // IsBusy reset after the try block.
                if (IsFormValid)
                {
                    // Only the nickname is trimmed; the other values are sent as typed, together
                    // with both checkbox states.
                    var nickName = NickName.Value.Trim();
                    var user = await _loginService.RegisterAsync(FirstName.Value, LastName.Value, nickName, EmailAddress.Value, Password.Value, CheckedTermsStatus, CheckedNewsLetterStatus);
                    // On success a non-empty ResultMessage carries the nickname the server stored
                    // in place of the one sent; it is shown to the user and copied into NickName.
                    if (user.Result)
                    {
                        // check if nickame has changed by the server
                        if (!String.IsNullOrEmpty(user.ResultMessage))
                        {
                            await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"], LocalizationResourceManager.Instance["NickNameChanged"] + user.ResultMessage, LocalizationResourceManager.Instance["OK"]);
                            NickName.Value = user.ResultMessage;
                        }

                        // login user
                        var result = await _loginService.LoginAsync(EmailAddress.Value, Password.Value);

                        // if correct loggedin
                        if (result.IsValid)
                        {
                            // Reached only after a successful registration and a valid login with
                            // the same email and password. The following steps run in sequence,
                            // and an exception from any of them goes to the catch block with
                            // earlier steps already done. The leading slash in "/MainPage" makes
                            // Prism reset the navigation stack.
                            AnalyticsEvent.Register();

                            // get current player
                            App.CurrentPlayer = await _bid72Service.GetPlayerInfo();

                            // connect signal
                            await _signalRService.Connect();

                            // subscribe to notifications
                            await _notificationsService.SubscribeAsync();

                            // Navigate To Game page
                            await _navigationService.NavigateAsync("/MainPage");
                        }
                        else
                        {
                            // Registration has already succeeded at this point, so the account
                            // exists even though the login failed.
                            await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"], LocalizationResourceManager.Instance["LoginError"], LocalizationResourceManager.Instance["OK"]);
                        }

                        IsBusy = false;
                    }
                    else if (!String.IsNullOrEmpty(user.ResultMessage))
                    {
                        // Codes are matched after lower-casing, so "DuplicateNickName" and
                        // "duplicatenickname" both select the first case. The three known codes
                        // set an inline message and mark the input concerned; any other code goes
                        // to an alert that embeds the lowered code.
                        switch (user.ResultMessage.ToLower())
                        {
                            case "duplicatenickname":
                                // NickName.Value is passed as the first format argument of the
                                // localized text.
                                ServerResponse = String.Format(LocalizationResourceManager.Instance["DuplicateNickName"], NickName.Value);
                                NotValidNickName = true;
                                break;
                            case "duplicateusername":
                                ServerResponse = String.Format(LocalizationResourceManager.Instance["DuplicateUserName"], EmailAddress.Value);
                                NotValidEmailAddress = true;
                                break;
                            case "invalidemail":
                                ServerResponse = LocalizationResourceManager.Instance["EmailNotValid"];
                                NotValidEmailAddress = true;
                                break;
                            default:
                                await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"], String.Format(LocalizationResourceManager.Instance["RegistrationError"], user.ResultMessage.ToLower()), LocalizationResourceManager.Instance["OK"]);
                                break;
                        }
                    }
                    else
                    {
                        // A failure without any message still produces an alert, with a fixed text
                        // in the format slot.
                        await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"], String.Format(LocalizationResourceManager.Instance["RegistrationError"], "Error unknown"), LocalizationResourceManager.Instance["OK"]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported to App Center and shown with their message. IsBusy is still
                // cleared below.
                Crashes.TrackError(ex);
                // The exception message is shown to the user inside the RegistrationError text.
                await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"], String.Format(LocalizationResourceManager.Instance["RegistrationError"], ex.Message), LocalizationResourceManager.Instance["OK"]);
            }

            // Runs once the try and catch blocks finish, including when the form was invalid or an
            // exception was caught.
            IsBusy = false;

        });

        public ICommand GoToTermsCommand => new Command(async () =>
        {
            // Navigate To Page
            await _navigationService.NavigateAsync("TermsPage");
        });

        /// <summary>
        /// The image is chosen from the status before it flips. For example, status false gives
        /// CHECKED, and then the status becomes true, so image and status stay in step.
        /// </summary>
        public ICommand CheckedNewsLetterCommand => new Command(() =>
        {
            CheckNewsLetterImage = CheckedNewsLetterStatus ? UNCHECKED : CHECKED;
            CheckedNewsLetterStatus = !CheckedNewsLetterStatus;
        });

        /// <summary>
        /// Flipping the status updates CheckTermsImage and IsFormValid through the
        /// CheckedTermsStatus setter.
        /// </summary>
        public ICommand CheckedTermsCommand => new Command(() =>
        {
            CheckedTermsStatus = !CheckedTermsStatus;
        });

        public ICommand SwitchPasswordCommand => new Command(() =>
        {
            IsPassword = !IsPassword;
        });

        /// <summary>
        /// Clears only the email error mark; ServerResponse keeps its text.
        /// </summary>
        public ICommand ResetNotValidateEmailAddressCommand => new Command(() =>
        {
            NotValidEmailAddress = false;
        });

        public ICommand ResetNotValidateNickNameCommand => new Command(() =>
        {
            NotValidNickName = false;
        });

        #endregion

        #region Validations Commands

        /// <summary>
        /// Each Validate command runs that input's rule list on demand.
        /// </summary>
        public ICommand ValidateFirstNameCommand =>
            new Command(() => FirstName.Validate());

        public ICommand ValidateLastNameCommand =>
            new Command(() => LastName.Validate());

        public ICommand ValidateNickNameCommand =>
            new Command(() => NickName.Validate());

        public ICommand ValidateEmailAddressCommand =>
            new Command(() => EmailAddress.Validate());

        public ICommand ValidatePasswordCommand =>
            new Command(() => Password.Validate());
        #endregion

    }
}
