// The phone stand-in: the platform implementations the app asks DependencyService for. The store
// ones answer unpaid: no receipt is sent and no purchase verifies.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using DorraNor.Effects;
using DorraNor.Services;
using Plugin.InAppBilling;
using Xamarin.Forms;

namespace Phone
{
    public sealed class PhoneDatabasePath : IDatabasePath
    {
        public string Path => System.IO.Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "DorraNor.db3");
    }

    public sealed class PhoneDeviceLocalisationService : IDeviceLocalisationService
    {
        public string GetDeviceLanguage()
        {
            var preferred = Xamarin.Essentials.Preferences.Get(IDeviceLocalisationService.PreferredLanguageKey, (string)null);
            return string.IsNullOrWhiteSpace(preferred) ? CultureInfo.CurrentCulture.TwoLetterISOLanguageName : preferred;
        }
    }

    public sealed class PhoneBadgeService : IBadgeService
    {
        public static int Badge { get; private set; }

        public void SetBadge(int badgeNumber)
        {
            Badge = badgeNumber;
            Console.WriteLine("(badge) " + badgeNumber);
        }
    }

    public sealed class PhoneToolTipManager : IToolTipManager
    {
        public void Dismiss()
        {
        }
    }

    public sealed class PhoneSubscriptionReceiptService : ISubscriptionReceiptService
    {
        public Task<bool> SendReceipt() => Task.FromResult(false);
    }

    public sealed class PhoneVerifyInAppPurchaseService : IVerifyInAppPurchaseService
    {
        public Task<bool> VerifyPurchase(string productId, string purchaseToken) => Task.FromResult(false);
    }

    public sealed class PhoneInAppBillingVerifyPurchase : IInAppBillingVerifyPurchase
    {
        public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null) =>
            Task.FromResult(false);
    }

    public static class PlatformDependencies
    {
        public static void Register()
        {
            DependencyService.RegisterSingleton<IDatabasePath>(new PhoneDatabasePath());
            DependencyService.RegisterSingleton<IDeviceLocalisationService>(new PhoneDeviceLocalisationService());
            DependencyService.RegisterSingleton<IBadgeService>(new PhoneBadgeService());
            DependencyService.RegisterSingleton<IToolTipManager>(new PhoneToolTipManager());
            DependencyService.RegisterSingleton<ISubscriptionReceiptService>(new PhoneSubscriptionReceiptService());
            DependencyService.RegisterSingleton<IVerifyInAppPurchaseService>(new PhoneVerifyInAppPurchaseService());
            DependencyService.RegisterSingleton<IInAppBillingVerifyPurchase>(new PhoneInAppBillingVerifyPurchase());
        }
    }
}
