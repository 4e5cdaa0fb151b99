using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;

namespace DorraNor.AppAnalytics
{
    /// <summary>
    /// The usage events the app reports to App Center Analytics. Every event carries the signed-in
    /// player's id when there is one; a null or empty detail value is left out.
    /// </summary>
    public static class AnalyticsEvent
    {
        public const string StartEvent = "Start";
        public const string LoginEvent = "Login";
        public const string RegisterEvent = "Register";
        public const string OpenPageEvent = "OpenPage";
        public const string SelectAuctionTabEvent = "SelectAuctionTab";
        public const string OpenBoardEvent = "OpenBoard";
        public const string PlaceCallEvent = "PlaceCall";
        public const string UndoCallEvent = "UndoCall";
        public const string PurchaseSubscriptionEvent = "PurchaseSubscription";
        public const string PurchaseProductEvent = "PurchaseProduct";

        /// <summary>
        /// The app started with a stored player.
        /// </summary>
        public static void Start() => Track(StartEvent);

        public static void Login() => Track(LoginEvent);

        public static void Register() => Track(RegisterEvent);

        /// <summary>
        /// A main page was shown, e.g. "Boards", "NewBoard", "Settings".
        /// </summary>
        public static void OpenPage(string pageName) => Track(OpenPageEvent, "Page", pageName);

        /// <summary>
        /// A tab of the boards list was selected; the value is the AuctionType name.
        /// </summary>
        public static void SelectAuctionTab(string auctionType) => Track(SelectAuctionTabEvent, "AuctionType", auctionType);

        /// <summary>
        /// A board was opened from the list; the value is the AuctionType name of the list.
        /// </summary>
        public static void OpenBoard(string auctionType) => Track(OpenBoardEvent, "AuctionType", auctionType);

        public static void PlaceCall() => Track(PlaceCallEvent);

        public static void UndoCall() => Track(UndoCallEvent);

        public static void PurchaseSubscription(string productId) => Track(PurchaseSubscriptionEvent, "ProductId", productId);

        public static void PurchaseProduct(string productId) => Track(PurchaseProductEvent, "ProductId", productId);

        private static void Track(string eventName, string detailName = null, string detailValue = null)
        {
            var properties = new Dictionary<string, string>();

            var player = App.CurrentPlayer;
            if (player != null)
            {
                properties.Add("PlayerId", player.PlayerId.ToString());
            }

            if (detailName != null && !string.IsNullOrEmpty(detailValue))
            {
                properties.Add(detailName, detailValue);
            }

            Analytics.TrackEvent(eventName, properties);
        }
    }
}
