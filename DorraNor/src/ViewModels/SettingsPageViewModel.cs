/*
 * Drives a settings tab: each time the tab's active state changes it rebuilds the menu list, and
 * when active it fetches the current player and fills subtitles with days left, bid points and, on
 * Android, the language name. Selecting an item navigates to that item's page. Logout tears down
 * notifications, the real-time connection, stored credentials, app settings and saved boards, then
 * resets navigation to the introduction page. IsActiveChanged is hooked in the constructor and
 * unhooked in Destroy. The player fetched here is written to the shared App.CurrentPlayer, which
 * LoadDaysLeft then reads.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DorraNor.AppAnalytics;
using DorraNor.DAL.Repositories;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using DorraNor.Services;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;

namespace DorraNor.ViewModels
{
    public class SettingsPageViewModel : TabPageViewModel
    {
        private ObservableCollection<SettingsItem> _settings;
        private readonly INavigationService _navigationService;
        private readonly IBid72Service _bid72Service;
        private readonly INotificationsService _notificationsService;
        private readonly ISignalRService _signalRService;
        private readonly ISecureStorageService _secureStorageService;
        private readonly IFinishedBoardRepository _finishedBoardRepository;

        /// <summary>
        /// Days left copied from the fetched player; only LoadDaysLeft reads it.
        /// </summary>
        int _daysLeft;


        public SettingsPageViewModel(INavigationService navigationService,
            IBid72Service bid72Service,
            INotificationsService notificationsService,
            ISignalRService signalRService,
            ISecureStorageService secureStorageService,
            IFinishedBoardRepository finishedBoardRepository)
        {
            _navigationService = navigationService;
            _bid72Service = bid72Service;
            _notificationsService = notificationsService;
            _signalRService = signalRService;
            _secureStorageService = secureStorageService;
            _finishedBoardRepository = finishedBoardRepository;
            IsActiveChanged += OnActiveTabChanged;
        }

        /// <summary>
        /// Runs on both activation and deactivation. The list is rebuilt before the IsActive check,
        /// so a fresh collection replaces the old one even when the tab is being left, and only an
        /// active tab goes on to fetch player data.
        /// </summary>
        private async void OnActiveTabChanged(object sender, EventArgs e)
        {
            Settings = new ObservableCollection<SettingsItem>
                {
                    new SettingsItem{ Id = MenuType.Profile, Title = LocalizationResourceManager.Instance["Profile"]},
                    new SettingsItem{ Id = MenuType.Subscription, Title = LocalizationResourceManager.Instance["MenuSubscription"], ChevronVisible = true},
                    new SettingsItem{ Id = MenuType.Bidpoints, Title = LocalizationResourceManager.Instance["BidPointsTitle"], ChevronVisible = true},
                    new SettingsItem{ Id = MenuType.Mailbox, Title = LocalizationResourceManager.Instance["MailboxTitle"], ChevronVisible = true},
                    new SettingsItem{ Id = MenuType.Partnerships, Title = LocalizationResourceManager.Instance["Partners"], ChevronVisible = true},
                    new SettingsItem{ Id = MenuType.Feedback, Title = LocalizationResourceManager.Instance["FeedBackContact"]}
                };

            // Inserting at index 3 puts Language after Profile, Subscription and Bidpoints and
            // before Mailbox, giving seven items on Android and six elsewhere.
            if (Device.RuntimePlatform == Device.Android)
            {
                Settings.Insert(
                    3,
                    new SettingsItem { Id = MenuType.Language, Title = LocalizationResourceManager.Instance["LanguageSetting"], ChevronVisible = true }
                );
            }

            if (!IsActive)
                return;

            AnalyticsEvent.OpenPage("Settings");

            // Overwrites the player shared by the whole app; a null result skips LoadDaysLeft, so
            // the subtitles stay empty.
            App.CurrentPlayer = await _bid72Service.GetPlayerInfo();

            if (App.CurrentPlayer != null)
            {
                this._daysLeft = App.CurrentPlayer.DaysLeft;
                // Must run after the list is rebuilt above and only with a non-null player, since
                // LoadDaysLeft reads App.CurrentPlayer and looks items up in Settings.
                LoadDaysLeft();
            }
        }

        public override void Destroy()
        {
            IsActiveChanged -= OnActiveTabChanged;
        }

        /// <summary>
        /// Each read of the property builds a new Command. Every MenuType created in
        /// OnActiveTabChanged has a case here, and each case pushes its page onto the current
        /// navigation stack.
        /// </summary>
        public ICommand ItemSelectedCommand => new Command<SettingsItem>(async (SettingsItem settingsItem) =>
        {
            Console.WriteLine(settingsItem.Id);

            switch (settingsItem.Id)
            {
                case MenuType.Profile:
                    await _navigationService.NavigateAsync("ProfilePage", animated: true);
                    break;
                case MenuType.Subscription:
                    await _navigationService.NavigateAsync("SubscriptionPage", animated: true);
                    break;
                case MenuType.Mailbox:
                    await _navigationService.NavigateAsync("MailboxPage", animated: true);
                    break;
                case MenuType.Feedback:
                    await _navigationService.NavigateAsync("ContactUsPage", animated: true);
                    break;
                case MenuType.Bidpoints:
                    await _navigationService.NavigateAsync("ProductsPage", animated: true);
                    break;
                case MenuType.Language:
                    await _navigationService.NavigateAsync("LanguagePage", animated: true);
                    break;
                case MenuType.Partnerships:
                    await _navigationService.NavigateAsync("PartnershipsPage", animated: true);
                    break;
            }
        });

        /// <summary>
        /// Steps run in order and stop at the first exception, which is reported to crash tracking.
        /// IsBusy is cleared after the catch, so it resets on both success and failure, while
        /// navigation happens only if every earlier step succeeded.
        /// </summary>
        public ICommand LogoutCommand => new Command(async () =>
        {
            IsBusy = true;
            try
            {
                await _notificationsService.UnsubcribeAsync();
                await _signalRService.Disconnect();
                await _secureStorageService.SetCredentialsAsync(null);
                App.ResetAppSettings();
                await _finishedBoardRepository.DeleteAll();
                DependencyService.Get<IBadgeService>().SetBadge(0);

                // The leading slash makes Prism navigate absolutely, replacing the whole stack
                // with the introduction page.
                await _navigationService.NavigateAsync("/BaseNavigationPage/IntroductionPage", useModalNavigation: true);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            IsBusy = false;
        });

        /// <summary>
        /// First throws if an item is missing, so each lookup here matches an item that
        /// OnActiveTabChanged always adds; the Language lookup sits behind the same Android check
        /// as its insertion. Example: 1 day uses the singular DayLowerText word, while 0 or 5 days
        /// use DayslowerText.
        /// </summary>
        private void LoadDaysLeft()
        {
            Settings.First(x => x.Id == MenuType.Subscription).SubTitle = $"{this._daysLeft} {(_daysLeft == 1 ? LocalizationResourceManager.Instance["DayLowerText"] : LocalizationResourceManager.Instance["DayslowerText"])} {LocalizationResourceManager.Instance["LeftlowerText"]}";
            Settings.First(x => x.Id == MenuType.Bidpoints).SubTitle = $"{App.CurrentPlayer.BidPoints}";

            if (Device.RuntimePlatform == Device.Android)
            {
                Settings.First(x => x.Id == MenuType.Language).SubTitle = Resources.AppResources.Culture.NativeName;
            }
        }

        public ObservableCollection<SettingsItem> Settings
        {
            get { return _settings; }
            set
            {
                // ObservableCollection does not override Equals, so this compares references; each
                // rebuilt list is a new instance and always raises PropertyChanged.
                if (Equals(_settings, value))
                    return;
                
                _settings = value;
                OnPropertyChanged(nameof(Settings));
            }
        }

        private bool _isBusy;
        /// <summary>
        /// Bound to show progress during logout; setting the same value raises no notification.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }
    }
}
