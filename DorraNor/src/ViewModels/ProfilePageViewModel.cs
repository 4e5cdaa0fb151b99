/*
 * Backs a profile edit page for the current player. On a fresh navigation it copies the player's
 * names, email, club and app version into bindable fields. The user edits the three validated name
 * fields and can pick a club on a modal page, whose result arrives on back navigation. Save
 * validates, sends the profile to the bid service, copies it back into App.CurrentPlayer and
 * returns; delete clears the local session before going to the introduction page. SomethingChanged
 * is the shared flag that enables SaveCommand, and IsBusy covers loading and server calls.
 */
using DorraNor.DAL.Repositories;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using DorraNor.Resources;
using DorraNor.Services;
using Microsoft.AppCenter.Crashes;
using Plugin.DeviceInfo;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Models;
using Xamarin_Support.Rules;

namespace DorraNor.ViewModels
{
    public class ProfilePageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IBid72Service _bid72Service;
        private readonly INotificationsService _notificationsService;
        private readonly ISignalRService _signalRService;
        private readonly ISecureStorageService _secureStorageService;
        private readonly IFinishedBoardRepository _finishedBoardRepository;
        private string emailaddress;
        private string appVersion;
        private Club club;
        private string serverResponse;
        private bool notValidNickName = false;
        private ValidatableObject<string> firstName = new ValidatableObject<string>();
        private ValidatableObject<string> lastName = new ValidatableObject<string>();
        private ValidatableObject<string> nickName = new ValidatableObject<string>();
        /// <summary>
        /// Starts true, so the page shows as busy until OnNavigatedTo in New mode clears it; back
        /// navigation never changes it.
        /// </summary>
        private bool isBusy = true;
        /// <summary>
        /// Read by SaveCommand's can-execute delegate; the validate methods and a club change set
        /// it true, and only a New navigation resets it to false.
        /// </summary>
        private bool somethingChanged = false;

        DelegateCommand resetNotValidateNickNameCommand;
        DelegateCommand saveCommand;
        DelegateCommand deleteProfileCommand;


        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value) return;
                isBusy = value;
                RaisePropertyChanged();
            }
        }


        public ValidatableObject<string> FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                if (object.Equals(firstName, value)) return;
                firstName = value;
                // The validate-command getters build a new Command on every read, so raising their
                // names makes the view fetch fresh instances.
                RaisePropertyChanged(nameof(ValidateFirstNameCommand));
                RaisePropertyChanged();
            }
        }
        public ValidatableObject<string> LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                if (object.Equals(lastName, value)) return;
                lastName = value;
                RaisePropertyChanged(nameof(ValidateLastNameCommand));
                RaisePropertyChanged();
            }
        }

        public ValidatableObject<string> NickName
        {
            get
            {
                return nickName;
            }
            set
            {
                if (object.Equals(nickName, value)) return;
                nickName = value;
                RaisePropertyChanged(nameof(ValidateNickNameCommand));
                RaisePropertyChanged();
            }
        }

        public string EmailAddress
        {
            get => emailaddress;
            set
            {
                if (string.Equals(emailaddress, value, StringComparison.Ordinal)) return;
                emailaddress = value;
                RaisePropertyChanged();
            }
        }

        public string AppVersion
        {
            get => appVersion;
            set
            {
                if (string.Equals(appVersion, value, StringComparison.Ordinal)) return;
                appVersion = value;
                RaisePropertyChanged();
            }
        }

        public Club Club
        {
            get => club;
            set
            {
                if (object.Equals(club, value)) return;
                club = value;
                RaisePropertyChanged();
            }
        }


        public string ServerResponse
        {
            get => serverResponse;
            set
            {
                if (string.Equals(serverResponse, value, StringComparison.Ordinal)) return;
                serverResponse = value;
                RaisePropertyChanged();
            }
        }
        public bool NotValidNickName
        {
            get => notValidNickName;
            set
            {
                if (notValidNickName == value) return;
                notValidNickName = value;
                RaisePropertyChanged();
            }
        }

        public bool SomethingChanged
        {
            get => somethingChanged;
            set
            {
                if (somethingChanged == value) return;
                somethingChanged = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand ResetNotValidateNickNameCommand
        {
            get { return resetNotValidateNickNameCommand; }
            set
            {
                if (resetNotValidateNickNameCommand == value) return;
                resetNotValidateNickNameCommand = value;
                RaisePropertyChanged();
            }
        }

        public DelegateCommand SaveCommand
        {
            get { return saveCommand; }
            set
            {
                if (saveCommand == value) return;
                saveCommand = value;
                // Makes the view re-read all three validate commands alongside the new
                // SaveCommand.
                RaisePropertyChanged(nameof(ValidateFirstNameCommand));
                RaisePropertyChanged(nameof(ValidateLastNameCommand));
                RaisePropertyChanged(nameof(ValidateNickNameCommand));
                RaisePropertyChanged();
            }
        }

        public DelegateCommand DeleteProfileCommand
        {
            get { return deleteProfileCommand; }
            set
            {
                if (deleteProfileCommand == value) return;
                deleteProfileCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// When the view invokes one of these, it marks the form changed, enables Save and runs
        /// that field's rules.
        /// </summary>
        public ICommand ValidateFirstNameCommand => new Command(() => ValidateFirstName());
        
        public ICommand ValidateLastNameCommand => new Command(() => ValidateLastName());

        public ICommand ValidateNickNameCommand => new Command(() => ValidateNickName());



        public ProfilePageViewModel(INavigationService navigationService, IPageDialogService dialogService, IBid72Service bid72Service, INotificationsService notificationsService, ISignalRService signalRService, ISecureStorageService secureStorageService, IFinishedBoardRepository finishedBoardRepository)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _bid72Service = bid72Service;
            _notificationsService = notificationsService;
            _signalRService = signalRService;
            _secureStorageService = secureStorageService;
            _finishedBoardRepository = finishedBoardRepository;

            // Each field gets its rules once, here, so every later Validate call on these fields
            // checks them.
            AddValidations();

            ResetNotValidateNickNameCommand = new DelegateCommand(ResetNotValidateNickName);
            // DelegateCommand does not watch SomethingChanged, so each place that changes the flag
            // also calls RaiseCanExecuteChanged to refresh the Save button.
            SaveCommand = new DelegateCommand(async () => await Save(), () => SomethingChanged);
            DeleteProfileCommand = new DelegateCommand(async () => await DeleteProfile());
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // New means a first arrival and loads the profile; Back means a return, such as from
            // the club selection page.
            var navigationMode = parameters.GetNavigationMode();

            if (navigationMode == Prism.Navigation.NavigationMode.New)
            {
                // Clears any duplicate-nickname message and flag left over from an earlier visit.
                ServerResponse = "";
                NotValidNickName = false;
                try
                {
                    FirstName.Value = App.CurrentPlayer.FirstName;
                    LastName.Value = App.CurrentPlayer.LastName;
                    NickName.Value = App.CurrentPlayer.NickName;
                    EmailAddress = App.CurrentPlayer.Email;
                    // The player's club is stored as a DTO and converted here into the bindable
                    // Club model.
                    Club = Club.FromDto(App.CurrentPlayer.Club);
                    AppVersion = CrossDeviceInfo.Current.AppVersion + " - (" + CrossDeviceInfo.Current.AppBuild + ")";
                    // Assigning the field values does not go through the validate commands, so the
                    // flag is set to false explicitly and Save starts disabled.
                    SomethingChanged = false;
                    SaveCommand.RaiseCanExecuteChanged();
                }
                catch (Exception ex)
                {
                    // Any failure, for example a null App.CurrentPlayer causing a
                    // NullReferenceException, is only reported to App Center; the finally block
                    // still leaves the busy state.
                    Crashes.TrackError(ex);
                }
                finally
                {
                    IsBusy = false;
                }
            }

            if (navigationMode == Prism.Navigation.NavigationMode.Back)
            {
                // The club chosen on the previous page; when it is missing or null, the current
                // club and the Save state stay as they are.
                Club selectedClub = parameters.GetValue<Club>("club");
                if (selectedClub != null)
                {
                    // Club may still be null, in which case any selected club counts as a change.
                    // Example: with a current Id of 5, picking Id 5 changes nothing, while picking
                    // Id 7 replaces the club and enables Save.
                    if (Club?.Id != selectedClub.Id)
                    {
                        Club = selectedClub;
                        SomethingChanged = true;
                        SaveCommand.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        public ICommand GoToClubsSelectionCommand
        {
            get
            {
                // A new command is created each time the property is read.
                return new DelegateCommand(async () =>
                {
                    // Modal navigation means that closing the selection page brings this view
                    // model back through OnNavigatedTo in Back mode.
                    await _navigationService.NavigateAsync("ClubSelectionPage", useModalNavigation: true);
                });
            }
        }

        private async Task Save()
        {
            // Validation runs before the try block, so all three fields show their messages even
            // when nothing is sent.
            bool isValid = Validate();

            try
            {
                if (isValid)
                {
                    IsBusy = true;
                    // Club?.Id sends null when no club is set.
                    var result = await _bid72Service.SaveProfileAsync(FirstName.Value, LastName.Value, NickName.Value, EmailAddress, Club?.Id);

                    if (result.Result)
                    {
                        // App.CurrentPlayer is updated only after the server accepts the change;
                        // then the page goes back.
                        App.CurrentPlayer.NickName = NickName.Value;
                        App.CurrentPlayer.FirstName = FirstName.Value;
                        App.CurrentPlayer.LastName = LastName.Value;
                        App.CurrentPlayer.Club = Club.ToDto(Club);
                        App.CurrentPlayer.ClubId = Club?.Id;
                        await _navigationService.GoBackAsync();
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(result.ResultMessage))
                        {
                            // The server message is compared case-insensitively through ToLower. A
                            // duplicate nickname is shown inline, with the rejected nickname
                            // filled into the localized text, and the nickname is flagged as
                            // invalid. Any other message is shown in an alert.
                            if (result.ResultMessage.ToLower() == "duplicatenickname")
                            {
                                ServerResponse = string.Format(LocalizationResourceManager.Instance["DuplicateNickName"], NickName.Value);
                                NotValidNickName = true;
                            }
                            else
                            {
                                await _dialogService.DisplayAlertAsync(AppResources.Alert, string.Format(LocalizationResourceManager.Instance["ProfileError"], result.ResultMessage.ToLower()), LocalizationResourceManager.Instance["OK"]);
                            }
                        }
                        else
                        {
                            // An empty or null server message still produces an alert with a
                            // generic description.
                            await _dialogService.DisplayAlertAsync(AppResources.Alert, string.Format(LocalizationResourceManager.Instance["ProfileError"], "Error unknown"), AppResources.OK);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the service or from navigation are only tracked; the user sees
                // no message, and the finally block clears IsBusy.
                Crashes.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
            
        }

        /// <summary>
        /// Local teardown runs only when the server reports that the profile was deleted. A false
        /// result ends the method silently. On success the steps run in order: unsubscribe from
        /// notifications, disconnect SignalR, clear the stored credentials, reset app settings,
        /// delete the finished boards, zero the badge, then navigate away.
        /// </summary>
        private async Task DeleteProfile()
        {
            IsBusy = true;
            try
            {
                var deleted = await _bid72Service.DeleteProfile();
                if (deleted)
                {
                    await _notificationsService.UnsubcribeAsync();
                    await _signalRService.Disconnect();
                    await _secureStorageService.SetCredentialsAsync(null);
                    App.ResetAppSettings();
                    await _finishedBoardRepository.DeleteAll();
                    DependencyService.Get<IBadgeService>().SetBadge(0);
                    // The leading slash makes this an absolute Prism navigation, which replaces
                    // the whole stack so the user cannot go back into the deleted profile.
                    await _navigationService.NavigateAsync("/BaseNavigationPage/IntroductionPage");
                }
            }
            catch (Exception ex)
            {
                // If one step throws, the earlier teardown steps stay done and the later ones are
                // skipped; the error is only tracked.
                Crashes.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Lets the view clear the invalid-nickname state, for example after the user changes the
        /// nickname.
        /// </summary>
        private void ResetNotValidateNickName()
        {
            NotValidNickName = false;
        }

        private bool Validate()
        {
            // Each result is stored before the && is evaluated, so all three fields are validated
            // and show their errors; calling them inside the && would short-circuit after the
            // first failure.
            bool isValidFirstName = ValidateFirstName();
            bool isValidLastName = ValidateLastName();
            bool isValidNickName = ValidateNickName();

            return isValidFirstName && isValidLastName && isValidNickName;
        }

        private bool ValidateFirstName()
        {
            // Any validation marks the form as changed, even when the value equals the loaded one,
            // so Save becomes enabled.
            SomethingChanged = true;
            SaveCommand.RaiseCanExecuteChanged();
            return FirstName.Validate();
        }

        private bool ValidateLastName()
        {
            SomethingChanged = true;
            SaveCommand.RaiseCanExecuteChanged();
            return LastName.Validate();
        }

        private bool ValidateNickName()
        {
            SomethingChanged = true;
            SaveCommand.RaiseCanExecuteChanged();
            return NickName.Validate();
        }

        private void AddValidations()
        {
            // Each field needs a non-empty value, and its message comes from the localized
            // resources at the time of construction.
            FirstName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = LocalizationResourceManager.Instance["FirstNameRequired"] });
            LastName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = LocalizationResourceManager.Instance["LastNameRequired"] });
            NickName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = LocalizationResourceManager.Instance["NickNameRequired"] });
        }
    }
}
