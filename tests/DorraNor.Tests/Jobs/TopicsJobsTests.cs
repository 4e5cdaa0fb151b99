/*
 * End-to-end checks of three New board jobs: buying and playing topic boards, buying magazine
 * contest rounds with a partner, and browsing pros. OnNewBoardTab builds the common start: it
 * signs a player up and grants days and bid points. It then logs in, polls for MainPage and opens
 * the New board tab. Each test takes the returned run and disposes it with await using. Assertions
 * read both the screen dump and the backend's stored players, boards and purchases. Some also read
 * view model IsBusy flags on the UI thread through the page on screen.
 */
using System.Linq;
using System.Threading.Tasks;
using Bid72Server;
using DorraNor.ViewModels;
using Phone;
using Prism.Common;
using Xunit;

namespace DorraNor.Tests.Jobs
{
    /// <summary>E6 topics, E7 magazine contests and E8 bid with a pro, from the New board tab.</summary>
    public class TopicsJobsTests
    {
        /// <summary>Anna, with the days and bid points granted, logged in and on the New board tab.</summary>
        static async Task<(PhoneRun Phone, Player Anna)> OnNewBoardTab(int days, int points)
        {
            var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            // Only positive counts are granted, so OnNewBoardTab(30, 0) gives days but no bid
            // points.
            if (days > 0)
                phone.Backend.GrantDays(anna.Id, days);
            if (points > 0)
                phone.Backend.GrantBidPoints(anna.Id, points);
            phone.LogIn(anna);
            // Polls at most 20 times with half-second waits, about ten seconds, and carries on
            // whether or not MainPage appeared.
            for (var i = 0; i < 20 && !phone.Screen.Contains("pages: MainPage{"); i++)
                phone.Do("wait 0.5");
            phone.Do("tap New board");
            return (phone, anna);
        }

        [Fact]
        public async Task TopicBoughtWithPointsIsSwitchedOnAndStartsTopicBoardsWithItsLevelsGuru()
        {
            var (phone, anna) = await OnNewBoardTab(30, 100);
            await using var _ = phone;

            // The first tap on Opening bids expands it to show its subtopic, and a second tap
            // collapses it again.
            phone.Do("tap Topic boards", "tap Starter", "tap Opening bids");
            Assert.Contains("\"One of a suit\"", phone.Screen);
            Assert.DoesNotContain("\"One of a suit\"", phone.Do("tap Opening bids"));

            // Buying states the 15-point cost; confirming charges it, so 100 points become 85 on
            // the backend player and on screen.
            Assert.Contains("This topic costs 15 BidPoints.", phone.Do("tap Buy"));
            phone.Do("answer Confirm", "tap Starter");
            Assert.Equal(85, anna.BidPoints);
            Assert.Contains("\"BidPoints: 85\"", phone.Screen);
            // The bought topic is listed switched off until it is tapped, which sets topic 3 in
            // the player's Topics.
            Assert.Contains("switch #Simple raises off", phone.Screen);

            phone.Do("tap Simple raises");
            Assert.True(anna.Topics[3]);
            phone.Do("tap select partner");
            // The partner list offers only the guru for this topic's level.
            Assert.Contains("\"GuruStella\"", phone.Screen);
            Assert.DoesNotContain("\"GuruIvo\"", phone.Screen);

            phone.Do("tap GuruStella");
            // Choosing the guru creates exactly one board, with the player as West, the guru as
            // East and the deal on topic 3.
            var board = phone.Backend.Boards.Single();
            Assert.Equal((anna.Id, "GuruStella", 3), (board.WestId, phone.Backend.FindPlayer(board.EastId).NickName, board.Deal.TopicId));
        }

        [Fact]
        public async Task TopicCostingMoreThanTheBalanceOffersProductsPage()
        {
            var (phone, anna) = await OnNewBoardTab(30, 0);
            await using var _ = phone;

            phone.Do("tap Topic boards", "tap Expert", "tap Buy");
            // With no points the buy prompt warns of too few BidPoints, confirming leads to
            // ProductsPage, and no topic is recorded.
            Assert.Contains("You do not have enough BidPoints", phone.Screen);

            phone.Do("answer Confirm");
            Assert.Contains("> ProductsPage", phone.Screen);
            Assert.Empty(anna.Topics);
        }

        [Fact]
        public async Task ContestBoughtWithPartnerIsDealtAndCharged()
        {
            var (phone, anna) = await OnNewBoardTab(30, 100);
            await using var _ = phone;
            // The partner must exist as a player before being invited by nickname.
            var bert = phone.SignUp("bert");

            phone.Do("tap Magazine contest", "tap Spring Bidding Contest", "tap Buy", "type Nickname bert", "tap Invite");
            Assert.Contains("=== popup ConfirmPurchaseTopicPopup", phone.Screen);
            Assert.Contains("\"SPR-1\"", phone.Screen);

            phone.Do("tap Confirm");
            Assert.Contains("alert: Purchase completed", phone.Screen);
            // The purchase for event round 101 must be stored as dealt, 30 points charged (100 to
            // 70), and the partner page's view model not left busy; IsBusy is read through
            // UiThread because the on-screen page belongs to the UI thread.
            Assert.True(phone.Backend.ContestPurchases.Single(p => p.PlayerId == anna.Id && p.EventRoundId == 101).Dealt);
            Assert.Equal(70, anna.BidPoints);
            Assert.False(UiThread.Current.Invoke(() => ((SelectPartnerPageViewModel)PageUtilities.GetOnScreenPage().BindingContext).IsBusy));

            // The round's boards 9001-9006, on both players' Boards tab.
            var round = Enumerable.Range(9001, 6);
            // Boards can sit on either player's turn, so ListedOnBothTurns merges both lists
            // before comparing with the six round boards.
            phone.Do("answer OK", "tap Boards");
            Assert.Equal(round, ListedOnBothTurns(phone));
            // A new device logged in as the partner must list the same six boards.
            phone.NewDevice();
            phone.LogIn(bert);
            phone.Do("tap Boards");
            Assert.Equal(round, ListedOnBothTurns(phone));
        }

        /// <summary>
        /// Waits until the first list shows at least one deal, then adds the Partner's turn list
        /// and sorts. The result therefore does not depend on whose turn each board is on. Deal
        /// numbers are pulled from the dump by BoardsListJobsTests.ListedDeals.
        /// </summary>
        static int[] ListedOnBothTurns(PhoneRun phone)
        {
            var mine = BoardsListJobsTests.ListedDeals(phone.WaitFor(s => BoardsListJobsTests.ListedDeals(s).Length > 0));
            return mine.Concat(BoardsListJobsTests.ListedDeals(phone.Do("tap Partner's turn"))).OrderBy(n => n).ToArray();
        }

        [Fact]
        public async Task ContestWithTooFewPointsShowsTheBackendsMessage()
        {
            var (phone, anna) = await OnNewBoardTab(30, 0);
            await using var _ = phone;
            phone.SignUp("bert");

            phone.Do("tap Magazine contest", "tap Autumn Challenge", "tap Buy", "type Nickname bert", "tap Invite", "tap Confirm");

            Assert.Contains("alert: Purchase failed", phone.Screen);
            // The backend's refusal text, 40 points needed and 0 held, is shown as it comes, and
            // no purchase is stored.
            Assert.Contains("This contest round costs 40 bid points; you have 0.", phone.Screen);
            Assert.Empty(phone.Backend.ContestPurchases);

            // Back on the contests without the backend, the page is not left busy.
            await phone.StopBackendAsync();
            // Going back to the contests page with the backend stopped must still leave its view
            // model not busy.
            Assert.Contains("--- MagazineContestsPage", phone.Do("answer OK", "back"));
            Assert.False(UiThread.Current.Invoke(() => ((MagazineContestsViewModel)PageUtilities.GetOnScreenPage().BindingContext).IsBusy));
        }

        [Fact]
        public async Task ProsListedWithTheirDetailsAndMoreInfoOpensTheLandingPage()
        {
            var (phone, _) = await OnNewBoardTab(30, 0);
            await using var __ = phone;

            // StartBidWithPro is executed on the view model, on the UI thread, instead of through
            // a tap.
            UiThread.Current.Invoke(() => ((NewBoardPageViewModel)PageUtilities.GetOnScreenPage().BindingContext).StartBidWithPro.Execute(null));
            phone.Do("screen", "tap Marit Solberg");
            Assert.Contains("> BidWithProPage", phone.Screen);
            // The pro page shows the price per board, the systems played and a padded NO entry,
            // and another pro's name must not appear.
            Assert.Contains("\"5 bp/board\"", phone.Screen);
            Assert.Contains("\"Acol, Benjamin twos, Lucas twos\"", phone.Screen);
            Assert.Contains("\"  NO\"", phone.Screen);
            Assert.DoesNotContain("Ines", phone.Screen);

            // MORE INFO opens the pro's landing page through the launcher at a local address.
            Assert.Contains("Launcher: http://127.0.0.1/pros/marit-solberg", phone.Do("tap MORE INFO ON Marit"));
        }
    }
}
