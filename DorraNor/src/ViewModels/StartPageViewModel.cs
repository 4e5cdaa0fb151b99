/*
 * Runs the app's start sequence once internet access is available. It migrates the local database,
 * fetches the player, subscribes to notifications and opens the real-time connection; for a known
 * player it also starts analytics, may restore a subscription and syncs the device language. It
 * then loads a welcome image URL: with no URL it navigates straight to the main page, otherwise
 * NextCommand does so when the user moves on. Without internet on arrival it waits on connectivity
 * changes, and it unsubscribes when the page is left.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraNor.DAL;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Services;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.EntityFrameworkCore;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class StartPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IBid72Service _bid72Service;
        private readonly DbContextFactory _contextFactory;
        private readonly INotificationsService _notificationsService;
        private readonly ISignalRService _signalRService;
        private string _imageUrl;
        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                if (string.Equals(_imageUrl, value, StringComparison.Ordinal))
                    return;

                _imageUrl = value;
                OnPropertyChanged(nameof(ImageUrl));
            }
        }

        public StartPageViewModel(INavigationService navigationService, IBid72Service bid72Service, DbContextFactory contextFactory, INotificationsService notificationsService, ISignalRService signalRService)
        {
            _navigationService = navigationService;
            _bid72Service = bid72Service;
            _contextFactory = contextFactory;
            _notificationsService = notificationsService;
            _signalRService = signalRService;
        }
        
        public void OnNavigatedFrom(INavigationParameters parameters)
        {           
            // Removing a handler that was never added is harmless, so this runs whether or not
            // OnNavigatedTo subscribed.
            Connectivity.ConnectivityChanged -= OnConnectionChanged;           
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)            
                await InitializeAsync();            
            else           
                Connectivity.ConnectivityChanged += OnConnectionChanged;            
        }

        /// <summary>
        /// Any connectivity change lands here. Only full internet access starts initialization,
        /// once: the handler is removed before it runs.
        /// </summary>
        private async void OnConnectionChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                Connectivity.ConnectivityChanged -= OnConnectionChanged;
                await InitializeAsync();
            }
        }

        /// <summary>
        /// The context is disposed at the end of the using block, after every awaited step,
        /// including any navigation to the main page.
        /// </summary>
        private async Task InitializeAsync()
        {
            using (var context = _contextFactory.Create())
            {
                // Applies pending schema migrations before anything else touches local data.
                await context.Database.MigrateAsync();

                App.CurrentPlayer = await this._bid72Service.GetPlayerInfo();

                await _notificationsService.SubscribeAsync();
                await _signalRService.Connect();

                if (App.CurrentPlayer != null)
                {
                    AppAnalytics.AnalyticsEvent.Start();

                    // TryRestoreSubscription reads App.CurrentPlayer, so it is only called inside
                    // this non-null branch.
                    if (App.CurrentPlayer.RestoreSubscription)
                    {
                        await TryRestoreSubscription();
                    }

                    var currentLanguage = DependencyService.Get<IDeviceLocalisationService>().GetDeviceLanguage();
                    // The server is updated only when the device language differs from the one
                    // stored for the player.
                    if (currentLanguage != App.CurrentPlayer.Language)
                    {
                        await _bid72Service.UpdateLanguage(currentLanguage);
                    }
                }

                ImageUrl = await _bid72Service.GetWelcomeScreenImageUrlAsync();
                // A null or empty URL skips the welcome screen; a non-empty one stays on screen
                // until NextCommand runs.
                if (String.IsNullOrEmpty(ImageUrl))
                    await GoToMainPage();
            }
        }

        /// <summary>
        /// Failures are tracked with the same PlayerId data and swallowed, so start-up continues;
        /// the server is told of a restore only when SendReceipt returns true.
        /// </summary>
        private async Task TryRestoreSubscription()
        {
            var eventTrackingData = new Dictionary<string, string>()
            {
                { "PlayerId", App.CurrentPlayer.PlayerId.ToString() }
            };
            Analytics.TrackEvent("Subscription receipt request", eventTrackingData);

            var subscriptionReceiptService = DependencyService.Get<ISubscriptionReceiptService>();
            try
            {
                var receiptRestored = await subscriptionReceiptService.SendReceipt();
                if (receiptRestored)
                    await _bid72Service.SubscriptionRestored();
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex, eventTrackingData);
            }            
        }

        public Command NextCommand => new Command(async () =>
        {
            await GoToMainPage();
        });

        private Task GoToMainPage()
        {
            // The leading slash makes this an absolute navigation that replaces the whole stack
            // with the main page.
            return _navigationService.NavigateAsync("/MainPage");
        }
    }
}
