/*
 * Backs the subscription purchase page. On arrival it loads store subscriptions into bindable
 * items; the user then picks one and buys it, or restores earlier purchases. Both flows check
 * billing support and connect to the store first, set IsBusy while working, report failures to
 * crash tracking and show outcomes in alerts. A purchase is logged to the backend before the store
 * dialog opens, verified twice, and finalized only after the second check succeeds. The
 * constructor chooses the disclaimer text once per platform.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DorraNor.AppAnalytics;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Services;
using Microsoft.AppCenter.Crashes;
using Plugin.InAppBilling;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Belnolin.Core.Shared.ApiRequests;

namespace DorraNor.ViewModels
{
    public class SubscriptionPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IInAppPurchaseService _purchaseService;

        private ObservableCollection<InAppPurchaseViewModel> _subscriptions;
        public ObservableCollection<InAppPurchaseViewModel> Subscriptions
        {
            get => _subscriptions;
            set
            {
                if (Equals(_subscriptions, value))
                    return;

                _subscriptions = value;
                OnPropertyChanged(nameof(Subscriptions));
            }
        }

        private InAppPurchaseViewModel _selectedItem;
        public InAppPurchaseViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                    return;

                _selectedItem = value;
                // PurchaseCommand builds a new Command on every read, so announcing it makes bound
                // controls fetch a fresh instance whose CanExecute sees the new SelectedItem, and
                // its enabled state follows the selection.
                OnPropertyChanged(nameof(PurchaseCommand));
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        private string _infoText;
        public string InfoText
        {
            get => _infoText;
            set
            {
                if (string.Equals(_infoText, value, StringComparison.Ordinal))
                    return;

                _infoText = value;
                OnPropertyChanged(nameof(InfoText));
            }
        }

        /// <summary>
        /// Starts true so the page shows as busy until OnNavigatedTo has loaded the subscriptions.
        /// </summary>
        private bool _isBusy = true;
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

        public SubscriptionPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService,
            IInAppPurchaseService purchaseService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _purchaseService = purchaseService;

            // iOS gets an HTML heading and a four-item list, and Android gets two paragraphs split
            // by a blank line; on any other platform InfoText stays null.
            if (Device.RuntimePlatform == Device.iOS)
            {
                InfoText = $"<h3>{LocalizationResourceManager.Instance["AppleDisclaimerTitle"]}</h3><br/>"
                    + $"<ul><li>{LocalizationResourceManager.Instance["AppleDisclaimer1"]}</li>"
                    + $"<li>{LocalizationResourceManager.Instance["AppleDisclaimer2"]}</li>"
                    + $"<li>{LocalizationResourceManager.Instance["AppleDisclaimer3"]}</li>"
                    + $"<li>{LocalizationResourceManager.Instance["AppleDisclaimer4"]}</li></ul>";
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                InfoText = $"{LocalizationResourceManager.Instance["AndroidDisclaimer1"]}<br/><br/>{LocalizationResourceManager.Instance["AndroidDisclaimer2"]}";
            }


        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            IsBusy = true;
            
            AnalyticsEvent.OpenPage("Subscriptions");
            var subscriptions = await _purchaseService.LoadSubscriptions();
            
            // Each store item is copied into a view-model item carrying only price, product id and
            // title.
            Subscriptions = new ObservableCollection<InAppPurchaseViewModel>(subscriptions.Select(s => new InAppPurchaseViewModel()
                {
                    Price = s.Price,
                    ProductId = s.ProductId,
                    Title = s.Title
                }));

            IsBusy = false;
        }

        /// <summary>
        /// The bound parameter must be an absolute URI string, since the Uri constructor throws
        /// otherwise.
        /// </summary>
        public ICommand OpenLink => new Command<string>(async url =>
        {
            await Launcher.OpenAsync(new Uri(url));
        });

        public ICommand OpenTerms => new Command(async () =>
        {
            await _navigationService.NavigateAsync("TermsPage");
        });

        public ICommand RestoreCommand => new Command(async () =>
        {
            // Stops unless the user confirms. Billing support and a store connection are then
            // checked, and if either fails the command also ends without a message.
            if (! await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["RestorePurchases"], LocalizationResourceManager.Instance["SureToRestorePurchases"], LocalizationResourceManager.Instance["Yes"], LocalizationResourceManager.Instance["No"]))
                return;

            if (!CrossInAppBilling.IsSupported)
                return;

            var connected = await CrossInAppBilling.Current.ConnectAsync();

            if (!connected)
            {
                return;
            }

            // Falls back to 0 when no player is loaded, so crash reports still carry a PlayerId
            // value.
            var playerId = App.CurrentPlayer?.PlayerId ?? 0;

            try
            {
                IsBusy = true;
                var restored = await _purchaseService.RestorePurchasesAsync();
                await _dialogService.DisplayAlertAsync(
                    LocalizationResourceManager.Instance["RestorePurchases"],
                    restored ? LocalizationResourceManager.Instance["PurchasesRestored"] : LocalizationResourceManager.Instance["PurchasesNotRestored"], 
                    LocalizationResourceManager.Instance["OK"]);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new System.Collections.Generic.Dictionary<string, string>() { { "PlayerId", playerId.ToString() } }); // Checking errors when validating purchase
                await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["RestorePurchases"], LocalizationResourceManager.Instance["PurchasesNotRestored"], LocalizationResourceManager.Instance["OK"]);
                // The return still passes through finally, so IsBusy is cleared on both the
                // success and the failure path.
                return;
            }
            finally
            {
                IsBusy = false;
            }
        });

        /// <summary>
        /// Enabled only while SelectedItem is set. IsBusy is set only after a successful store
        /// connection; the outer finally then disconnects and clears it on every path, including
        /// when the inner catch itself throws.
        /// </summary>
        public ICommand PurchaseCommand => new Command(async () =>
        {
            if (!CrossInAppBilling.IsSupported)
                return;

            var connected = await CrossInAppBilling.Current.ConnectAsync();

            if (!connected)
            {
                return;
            }

            IsBusy = true;

            try
            {
                try
                {
                    AnalyticsEvent.PurchaseSubscription(SelectedItem?.ProductId);

                    // Saved before the store dialog opens, so a record of the attempt exists even
                    // if the purchase is cancelled or fails. Any platform other than Android is
                    // recorded as iOS.
                    await _purchaseService.SaveRawPurchaseAsync(new RawPurchaseModel
                    {
                        Platform = DeviceInfo.Platform == DevicePlatform.Android ? Platforms.Android : Platforms.iOS,
                        PlayerId = App.CurrentPlayer?.PlayerId ?? 0,
                        ProductId = SelectedItem.ProductId
                    });

                    // Requests the selected product as a subscription; the returned purchase
                    // supplies the token and ids used by both verification steps below.
                    var purchase = await CrossInAppBilling.Current.PurchaseAsync(SelectedItem.ProductId, ItemType.Subscription, null, null);

                    //send purchase token to google or apple for verification
                    await DependencyService.Get<IInAppBillingVerifyPurchase>().VerifyPurchase(purchase.PurchaseToken, string.Empty, SelectedItem.ProductId, purchase.Id);

                    // Only the Purchased state continues; any other state, such as pending, gets
                    // the online-payments message and is not finalized.
                    if (purchase.State == PurchaseState.Purchased)
                    {
                        //first make a call to the store
                        if (await DependencyService.Get<IVerifyInAppPurchaseService>().VerifyPurchase(purchase.ProductId, purchase.PurchaseToken))
                        {
                            // Finalizing happens only after the second verification returns true;
                            // a false result shows the verification-failed alert and leaves the
                            // purchase unfinalized.
                            await CrossInAppBilling.Current.FinalizePurchaseAsync(purchase.PurchaseToken);

                            await Application.Current.MainPage.DisplayAlert(LocalizationResourceManager.Instance["Success"], LocalizationResourceManager.Instance["ThanksForPurchase"], LocalizationResourceManager.Instance["OK"]);
                            await _navigationService.GoBackAsync();
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(LocalizationResourceManager.Instance["Error"], LocalizationResourceManager.Instance["PaymentVerificationFailed"], LocalizationResourceManager.Instance["OK"]);
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(LocalizationResourceManager.Instance["Error"], LocalizationResourceManager.Instance["OnlyOnlinePayments"], LocalizationResourceManager.Instance["OK"]);
                    }
                }
                catch (Exception ex)
                {
                    // No alert is shown here; the failure is only reported, with product id and
                    // player id, plus the store's purchase error code when there is one.
                    var playerId = App.CurrentPlayer?.PlayerId ?? 0;
                    var  metaData = new System.Collections.Generic.Dictionary<string, string>()
                                         {
                                            { "ProductId", SelectedItem?.ProductId },
                                            { "PlayerId", playerId.ToString() }
                                         };
                    // The instance must be of an error type InAppBillingPurchaseException
                    if (ex is InAppBillingPurchaseException iapex)
                        metaData.Add("PurchaseError", iapex.PurchaseError.ToString());

                    Crashes.TrackError(ex, metaData); // Check errors when validating
                }
            }
            finally
            {
                //Disconnect
                await CrossInAppBilling.Current.DisconnectAsync();
                IsBusy = false;
            }
        }, () => SelectedItem != null);
    }
}
