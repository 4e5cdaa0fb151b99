/*
 * Lists the in-app products and runs the purchase flow when the user selects one. OnNavigatedTo
 * loads the products into Products; picking an item sets SelectedItem, and the overridden
 * OnPropertyChanged reacts to that change by running Purchase and then clearing the selection.
 * Purchase connects to the billing service, records the attempt, buys, verifies and on Android
 * consumes the product, or offers the subscription store when the player has no valid license.
 * IsBusy covers both the loading and the purchase, and the billing connection is closed once a
 * purchase attempt ends.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Belnolin.Core.Shared.ApiRequests;
using DorraNor.AppAnalytics;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using DorraNor.Services;
using Microsoft.AppCenter.Crashes;
using Plugin.InAppBilling;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class ProductsPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IInAppPurchaseService _purchaseService;
        

        /// <summary>
        /// Starts true so the page shows as busy until the first product load finishes.
        /// </summary>
        private bool _isBusy = true;

        public ProductsPageViewModel(INavigationService navigationService, IInAppPurchaseService purchaseService)
        {
            _navigationService = navigationService;
            _purchaseService = purchaseService;
        }


        #region Properties

        private ObservableCollection<InAppPurchase> _products;

        public ObservableCollection<InAppPurchase> Products
        {
            get => _products;
            set
            {
                if (Equals(_products, value))
                {
                    return;
                }

                _products = value;
                OnPropertyChanged();
            }
        }

        private InAppPurchase _selectedItem;

        public InAppPurchase SelectedItem
        {
            get => _selectedItem;
            set
            {
                // only execute if value changed
                if (Equals(_selectedItem, value))
                {
                    return;
                }

                _selectedItem = value;
                // The PurchaseCommand property is rebuilt on each read, so raising its name
                // re-evaluates its SelectedItem != null check.
                OnPropertyChanged(nameof(PurchaseCommand));
                OnPropertyChanged();
            }
        }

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
                OnPropertyChanged();
            }
        }

        #endregion
        
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// A new collection replaces Products on each arrival, so returning to the page reloads the
        /// list from the service.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            IsBusy = true;
            
            AnalyticsEvent.OpenPage("Products");
            var products = await _purchaseService.LoadProducts();
            Products = new ObservableCollection<InAppPurchase>(products);
            
            IsBusy = false;
        }
        
        /// <summary>
        /// Selecting an item is what starts a purchase: the selection change notification arrives
        /// here after the base class has raised it.
        /// </summary>
        protected override async void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            // Setting SelectedItem back to null below raises this again, but the null check stops
            // it from starting a second purchase.
            if (args.PropertyName == "SelectedItem" && SelectedItem != null)
            {
                await Purchase();
                // Cleared only after Purchase finishes, so SelectedItem still holds the chosen
                // product during the whole flow, including the error report.
                SelectedItem = null;
            }
        }

        private async Task Purchase()
        {
            // These early returns come before the try block, so IsBusy is not set and no
            // disconnect runs when billing is unsupported or the connection fails.
            if (!CrossInAppBilling.IsSupported)
            {
                return;
            }

            if (!await CrossInAppBilling.Current.ConnectAsync(true))
            {
                return;
            }

            IsBusy = true;

            try
            {
                // Without a valid license no purchase is attempted; the else branch offers the
                // store instead.
                if (App.CurrentPlayer.HasValidLicense)
                {
                    // The raw purchase record is saved before the store purchase starts, with
                    // Platform 1 for Android and 2 for any other platform and PlayerId 0 when no
                    // player is cached.
                    AnalyticsEvent.PurchaseProduct(SelectedItem?.ProductId);
                     
                    // Save raw purchase
                    await _purchaseService.SaveRawPurchaseAsync(new RawPurchaseModel()
                    {
                        Platform = DeviceInfo.Platform == DevicePlatform.Android ? 1 : 2,
                        PlayerId = App.CurrentPlayer?.PlayerId ?? 0,
                        ProductId = SelectedItem.ProductId
                    });
                        
                    var billingPurchase = DependencyService.Get<IInAppBillingVerifyPurchase>();
                    
                    // The product is bought as an in-app purchase, not a subscription.
                    var purchase =  await CrossInAppBilling.Current.PurchaseAsync(SelectedItem.ProductId, ItemType.InAppPurchase);
                    // This verification call is made whatever state the purchase ends in, before
                    // the state check below.
                    await billingPurchase.VerifyPurchase(purchase.PurchaseToken, "", SelectedItem.ProductId, purchase.Id);

                    // Any state other than Purchased ends with the "OnlyOnlinePayments" error
                    // message.
                    if (purchase.State == PurchaseState.Purchased)
                    {
                        // A second, separate check decides whether the purchase counts; only a
                        // true result leads to the success path.
                        var isVerified = await DependencyService.Get<IVerifyInAppPurchaseService>().VerifyPurchase(purchase.ProductId, purchase.PurchaseToken);
                        if (isVerified)
                        {
                            // Consuming on Android lets the same product be bought again.
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                            }
                                
                            // After the success alert the page navigates back.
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
                else
                {
                    // DisplayAlert returns true when the user taps the "GoToStore" button and
                    // false for "Cancel".
                    var shouldGoToStore = await Application.Current.MainPage.DisplayAlert(string.Empty, LocalizationResourceManager.Instance["ActivateSubscriptionMessage"], LocalizationResourceManager.Instance["GoToStore"], LocalizationResourceManager.Instance["Cancel"]);

                    // Go to subscription page
                    if (shouldGoToStore)
                    {
                        await _navigationService.NavigateAsync("SubscriptionPage");
                    }
                }
                
            }
            catch (System.Exception ex)
            {
                // Failures are reported with the product and player ids, using 0 when no player is
                // cached.
                var attributes = new Dictionary<string, string>();
                attributes.Add("ProductId", SelectedItem?.ProductId);
                attributes.Add("PlayerId", (App.CurrentPlayer?.PlayerId ?? 0).ToString());
                Crashes.TrackError(ex, attributes);
            }
            finally
            {
                // Runs after success, failure or an exception, so a connection opened above is
                // closed and IsBusy is cleared.
                await CrossInAppBilling.Current.DisconnectAsync();
                IsBusy = false;
            }
        }
      
       
        
        /// <summary>
        /// Its action does nothing; only its can-execute check, true while an item is selected, has
        /// any effect.
        /// </summary>
        public ICommand PurchaseCommand => new Command(() =>
            {
            }, () => SelectedItem != null);
        
    }
}
