/*
 * Walks the player through the subscription, bid-point and restore screens and checks that none of
 * these paths credits the player. Each test starts a phone with its own backend, signs up and logs
 * in a player, and types commands. It then asserts on the printed screen, the backend's raw
 * purchases, the player's days and points, and the lines captured from stderr. Store grants are
 * process-wide, and the assembly turns off parallel test runs, so tests run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiRequests;
using DorraNor.ViewModels;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xunit;

namespace DorraNor.Tests.Jobs
{
    /// <summary>
    /// F1-F3: the store stand-in takes no payments and the phone's verifiers refuse, so no purchase
    /// or restore grants days or bid points. Where a test needs the purchase path to get past the
    /// store, it lets the store sell through the stand-in's own test hook and clears it after.
    /// </summary>
    public class PurchaseJobsTests : IDisposable
    {
        /// <summary>
        /// Holds what is written to stderr during one test; xUnit builds a new instance for each
        /// test, so the log has only that test's lines.
        /// </summary>
        readonly StringWriter _log = new StringWriter();
        /// <summary>
        /// The writer in place before the test, kept so Dispose can put it back.
        /// </summary>
        readonly TextWriter _stderr = Console.Error;

        public PurchaseJobsTests()
        {
            // Crashes and Analytics of the AppCenter stand-in write their lines to stderr.
            Console.SetError(TextWriter.Synchronized(_log));
        }

        public void Dispose()
        {
            // Restores stderr first so later tests do not write into this log, then drops the
            // grants so a store that sold here refuses again in the next test.
            Console.SetError(_stderr);
            InAppBillingStandIn.ClearGrantsForTests();
        }

        /// <summary>
        /// The page the user sees: the selected tab of the tabbed main page, or the top page of
        /// that tab's navigation stack; the cast throws if the main page is not a tabbed page.
        /// </summary>
        static Page CurrentPage
        {
            get
            {
                var page = ((TabbedPage)Application.Current.MainPage).CurrentPage;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }


        [Fact]
        public async Task SubscriptionPurchaseIsRefusedByStoreAndVerification()
        {
            await using var phone = await PhoneRun.StartAsync();
            var player = phone.SignUp("sven");
            phone.LogIn(player);

            // Tapping Year then Month leaves only the monthly plan selected, which is read from
            // the page's view model, not from the printed text.
            phone.Do("tap Settings", "tap Subscription", "tap Year", "tap Month");
            Assert.True(phone.Screen.Contains("SubscriptionPage \"Subscription\""), phone.Screen);
            var plans = ((SubscriptionPageViewModel)CurrentPage.BindingContext).Subscriptions;
            Assert.Equal(new[] { "subscription.month" }, plans.Where(p => p.Selected).Select(p => p.ProductId));

            // The attempt is saved on the backend, then the store takes no payment.
            phone.Do("tap Buy");
            // Here the refused payment shows only as a logged error line and raises no alert.
            Assert.Contains("PurchaseError=UserCancelled", _log.ToString());
            // The raw purchase is already on the backend although no payment was taken.
            Assert.Contains(phone.Backend.RawPurchases, r => r.PlayerId == player.Id && r.ProductId == "subscription.month");
            Assert.False(phone.Screen.Contains("== alert"), phone.Screen);

            // A store that sells still meets the purchase check, which refuses.
            InAppBillingStandIn.GrantPurchasesForTests(ItemType.Subscription, "subscription.month");
            phone.Do("tap Buy");
            Assert.True(phone.Screen.Contains("Your payment could not be verified."), phone.Screen);

            // Back on Settings the days stay at zero, both on screen and on the backend's player.
            phone.Do("answer OK", "back");
            Assert.True(phone.Screen.Contains("0 days left"), phone.Screen);
            Assert.Equal(0, player.DaysLeft);
        }

        [Fact]
        public async Task RestoreFindsNothingVerified()
        {
            await using var phone = await PhoneRun.StartAsync();
            var player = phone.SignUp("rita");
            phone.LogIn(player);
            // The grant is set before the page opens, so restore finds a yearly subscription in
            // the store, and verification still refuses it.
            InAppBillingStandIn.GrantPurchasesForTests(ItemType.Subscription, "subscription.year");

            phone.Do("tap Settings", "tap Subscription", "tap Restore purchases");
            Assert.True(phone.Screen.Contains("Do you want to restore your purchases?"), phone.Screen);

            phone.Do("answer Yes");
            Assert.True(phone.Screen.Contains("Your purchases could not be restored."), phone.Screen);
            phone.Do("answer OK");
            Assert.Equal(0, player.DaysLeft);
        }

        [Fact]
        public async Task ProductsNeedSubscriptionFirst()
        {
            await using var phone = await PhoneRun.StartAsync();
            // This player has no days, so tapping a bid-point pack stops before the store.
            phone.LogIn(phone.SignUp("pim"));

            phone.Do("tap Settings", "tap BidPoints");
            Assert.True(phone.Screen.Contains("item 1:"), phone.Screen);

            phone.Do("tap 100");
            Assert.True(phone.Screen.Contains("You need an active subscription"), phone.Screen);

            // The store answer pushes the subscription page onto the bid-points page's navigation
            // stack.
            phone.Do("answer Go to store");
            Assert.True(phone.Screen.Contains("ProductsPage \"BidPoints\" > SubscriptionPage"), phone.Screen);
        }

        [Fact]
        public async Task ProductPurchaseIsRefusedAndNotConsumed()
        {
            await using var phone = await PhoneRun.StartAsync();
            var player = phone.SignUp("bea");
            // Thirty days on the backend let the purchase pass the subscription check and reach
            // the store and verification.
            phone.Backend.GrantDays(player.Id, 30);
            phone.LogIn(player);
            InAppBillingStandIn.GrantPurchasesForTests(ItemType.InAppPurchase, "bidpoints.500");

            phone.Do("tap Settings", "tap BidPoints", "tap 500");
            Assert.Contains(phone.Backend.RawPurchases, r => r.PlayerId == player.Id && r.ProductId == "bidpoints.500");
            Assert.True(phone.Screen.Contains("Your payment could not be verified."), phone.Screen);

            phone.Do("answer OK");
            Assert.True(phone.Screen.Contains("ProductsPage"), phone.Screen);
            Assert.Equal(0, player.BidPoints);
            // The store still lists exactly one in-app purchase, so the refused one was not
            // consumed.
            Assert.Single(await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase));
        }

        [Fact]
        public async Task StartAsksStoreForReceiptWhenBackendWantsRestore()
        {
            await using var phone = await PhoneRun.StartAsync();
            var player = phone.SignUp("olga");
            phone.LogIn(player);
            // A raw purchase is added on the backend under its lock; the restart makes the app
            // meet it at start-up, where it asks the store for a receipt (seen in the log) and
            // still reaches the main page.
            lock (phone.Backend)
                phone.Backend.RawPurchases.Add(new RawPurchaseModel { PlayerId = player.Id, ProductId = "subscription.month", Platform = 1 });

            phone.Restart();
            phone.WaitFor("pages: MainPage{");

            Assert.Contains("Subscription receipt request", _log.ToString());
            Assert.True(phone.Screen.Contains("pages: MainPage{"), phone.Screen);
            Assert.Equal(0, player.DaysLeft);
        }
    }
}
