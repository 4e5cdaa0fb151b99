/*
 * Drives the page from which the user starts a new board: a random board with a chosen partner, a
 * topic board, a magazine contest, or bidding with a pro. OnAppearing loads the current player
 * into the app-wide cache if needed and works out whether the player has played any board yet.
 * Each start command goes through Navigate, which checks the subscription first; a failed check
 * leads to GotoStore instead of the target page. IsBusy both blocks the commands and tells
 * bindings to fetch the command properties again.
 */
using System;
using System.Threading.Tasks;
using Belnolin.Core.Shared.Models;
using DorraNor.AppAnalytics;
using DorraNor.Interfaces;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class NewBoardPageViewModel : TabPageViewModel, ILifeCycleAware
    {
        private bool _isBusy;

        private readonly INavigationService _navigationService;
        private readonly ISubscriptionService _subscriptionService;
        private readonly IBid72Service _bid72Service;


        #region Properties

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // only execute if value changed
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                // All four start commands are rebuilt on each read with a !IsBusy can-execute
                // check, so raising their names refreshes whether the buttons are enabled.
                OnPropertyChanged(nameof(StartRandomBoardCreationCommand));
                OnPropertyChanged(nameof(StartTopicBoardCreationCommand));
                OnPropertyChanged(nameof(StartMagazineContestCommand));
                OnPropertyChanged(nameof(StartBidWithPro));
                OnPropertyChanged();
            }
        }

        private bool _isNewPlayer;

        public bool IsNewPlayer
        {
            get => _isNewPlayer;
            set
            {
                // only execute if value changed
                if (_isNewPlayer == value)
                {
                    return;
                }

                _isNewPlayer = value;
                OnPropertyChanged();
            }
        }

        private string _userFirstName;

        public string UserFirstName
        {
            get => _userFirstName;
            set
            {
                // only execute if value changed
                if (string.Equals(_userFirstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _userFirstName = value;
                OnPropertyChanged();
            }
        }


        #endregion


        public NewBoardPageViewModel(INavigationService navigationService, ISubscriptionService subscriptionService, IBid72Service bid72Service)
        {
            _navigationService = navigationService;
            _subscriptionService = subscriptionService;
            _bid72Service = bid72Service;
        }

        
        /// <summary>
        /// Sets IsBusy for the whole load and clears it after the try block, whether or not a call
        /// failed.
        /// </summary>
        public async Task OnAppearing()
        {
            AnalyticsEvent.OpenPage("NewBoard");
            IsBusy = true;

            try
            {
                // cache info about my player
                if (App.CurrentPlayer == null)
                {
                    // Only fetched when not cached yet; the result is shared through
                    // App.CurrentPlayer by other view models.
                    App.CurrentPlayer = await _bid72Service.GetPlayerInfo();
                }

                // prepare nick to be shown on create board popup
                UserFirstName = App.CurrentPlayer.FirstName;

                // check if user played any boards
                var hasPlayedAnyBoards = await _bid72Service.HasPlayedAnyBoards();
                // A player with no played boards counts as new.
                IsNewPlayer = !hasPlayedAnyBoards;
            }
            catch (Exception ex)
            {
                var attributes = new System.Collections.Generic.Dictionary<string, string>();
                // PlayerId may be null here when the player info itself failed to load.
                attributes.Add("PlayerId", App.CurrentPlayer?.PlayerId.ToString());
                Crashes.TrackError(ex, attributes);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Nothing needs to be torn down when the page goes away.
        /// </summary>
        public Task OnDisappearing()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Navigation runs only after Navigate's subscription check passes.
        /// </summary>
        public Command StartRandomBoardCreationCommand => new Command(async () =>
            await Navigate(async () =>
            {
                // The NewAuction flag tells the partner selection page that a new auction is being
                // started.
                var param = new NavigationParameters
                {
                    {"NewAuction", true}
                };
                await _navigationService.NavigateAsync("SelectPartnerPage", param);
            }), () => !IsBusy);
        
        public Command StartTopicBoardCreationCommand => new Command(async () =>
            await Navigate(async () => await _navigationService.NavigateAsync("TopicsPage")), () => !IsBusy);
      
        public Command StartMagazineContestCommand => new Command(async () =>
            await Navigate(async () => await _navigationService.NavigateAsync("MagazineContestsPage")), () => !IsBusy);
        
        public async Task GotoStore()
        {
            // The subscription service decides whether the expired-subscription popup is shown;
            // only a true result leads on to the subscription page.
            var shouldShowSubscriptionPopup = await _subscriptionService.ShowSubscriptionExpiredPopupAsync();
            if (shouldShowSubscriptionPopup)
            {
                // Go to subscription page
                await _navigationService.NavigateAsync("SubscriptionPage");
            }
        }
        
        public Command StartBidWithPro => new Command(async () =>
            await Navigate(async () => await _navigationService.NavigateAsync("BidWithProPage")), () => !IsBusy);
        
       
        /// <summary>
        /// The navigation passed here is awaited, so IsBusy is cleared when it ends.
        /// </summary>
        private async Task Navigate(Func<Task> action)
        {
            IsBusy = true;
            // On a failed check, IsBusy is cleared before GotoStore so the buttons are enabled
            // again while the store flow runs.
            if (!_subscriptionService.CheckSubscription())
            {
                IsBusy = false;
                await GotoStore();
            }
            else
            {
                await action();
                IsBusy = false;
            }
        }
    }
}
