/*
 * Drives the phone app in process through PhoneRun against its backend to check the board page.
 * Each test signs up players and creates boards directly on the backend under a lock on
 * phone.Backend. It then sends the partner's calls over HTTP, logs West into the app and opens a
 * board from a Boards tab. From there it gives screen commands ("tap", "type", "answer"). It
 * checks the rendered screen text, the board page's view model, the backend's board objects and
 * the finished-board cache. The view model and the cache repository are always fetched through
 * UiThread.Current.Invoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Bid72Server;
using DorraNor.DAL.Repositories;
using DorraNor.ViewModels;
using Microsoft.AspNetCore.SignalR.Client;
using Phone;
using Xunit;

namespace DorraNor.Tests.Jobs
{
    /// <summary>
    /// The board page (jobs D1-D7): the app's player anna sits West, her partner ben East; ben's
    /// calls come over HTTP as he would make them on his own phone. North and South pass at once.
    /// </summary>
    public class BoardPageJobsTests
    {
        // D1
        [Fact]
        public async Task BoardShowsOwnHandAuctionAndTurnAndMovesToTheNext()
        {
            // await using disposes the phone run when the test ends, including when an assertion
            // throws.
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            // Both boards exist before West logs in, so the list West sees holds both of them.
            var first = NewBoard(phone, anna, ben);
            var second = NewBoard(phone, anna, ben);
            var benHttp = await PhoneRun.LogInOverHttpAsync(ben);
            // East calls on both boards before West logs in, so both are listed on West's "My
            // turn" tab.
            await PhoneRun.CallAsync(benHttp, first.Id, "1H");
            await PhoneRun.CallAsync(benHttp, second.Id, "1C");
            phone.LogIn(anna);

            Open(phone, "ben", "My turn");

            // The test does not fix which of the two boards opens first, so it reads the shown one
            // and takes the other board from it.
            var shown = Page().DisplayingBoard;
            Assert.Contains($"title: Board {shown.BoardNumber}", phone.Screen);
            Assert.Contains("label \"Dealer\"", phone.Screen);
            // West is the app's player here, so only West's hand is visible.
            Assert.True(shown.WestHandVisible && !shown.EastHandVisible);
            Assert.True(shown.MyTurn);
            Assert.True(shown.BiddingItems.Last().WestTurn);
            Assert.Contains("#Bid1", phone.Screen);
            // other is whichever board is not on screen now, so the checks after Next hold in
            // either order.
            var other = shown.BoardId == first.Id ? second : first;

            // Next moves to the second board. Its opening call is rendered with a suit sign, e.g.
            // "1H" as "1♥" and "1C" as "1♣".
            phone.Do("tap Next");

            Assert.Contains("\"Board 2 of 2\"", phone.Screen);
            Assert.Contains($"title: Board {other.Deal.Number}", phone.Screen);
            Assert.Contains(other == first ? "\"1♥\"" : "\"1♣\"", phone.Screen);
        }

        // D2
        [Fact]
        public async Task BiddingBoxOffersOnlyLegalCallsAndThreePassesFinishTheBoard()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            var board = NewBoard(phone, anna, ben);
            var benHttp = await PhoneRun.LogInOverHttpAsync(ben);
            await PhoneRun.CallAsync(benHttp, board.Id, "1H");
            // The listener starts before West's pass, so the update sent when the board finishes
            // can reach East's list.
            var toBen = await ListenAsync(benHttp);
            phone.LogIn(anna);
            Open(phone, "ben", "My turn");
            // With 1H already called, picking level 1 disables hearts and double, and clubs cannot
            // be tapped.
            phone.Do("tap Bid1");

            Assert.Contains("#BidH [tap] (disabled)", phone.Screen);
            Assert.Contains("#BidX [tap] (disabled)", phone.Screen);
            Assert.Contains("error: the Grid is disabled", phone.Do("tap BidC"));
            // A level too low for the strain picked drops the strain: no call is ready.
            phone.Do("tap Bid2", "tap BidC", "tap Bid1");
            Assert.False(Page().DisplayingBoard.CreateCallEnabled);

            // West's pass after East's 1H finishes the auction here, as the IsFinished check below
            // confirms.
            phone.Do("tap BidPass", "tap Confirm");

            lock (phone.Backend)
                Assert.True(board.IsFinished);
            // Polls up to 50 times at 100 ms, about five seconds, because the live update arrives
            // asynchronously.
            for (var i = 0; i < 50 && !Received(toBen, board); i++)
                await Task.Delay(100);
            Assert.True(Received(toBen, board));
            // The finished board stays in the page's auction list, marked finished, and is also
            // written to the local finished-board cache.
            var shown = Page().Auctions.First(b => b.BoardId == board.Id);
            Assert.True(shown.FinishedAuction);
            Assert.Contains("label \"Final contract\"", phone.Screen);
            Assert.NotNull(await Repository().GetAsync(board.Id));
        }

        // D3
        [Fact]
        public async Task UndoTakesBackMyLastCall()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            var board = NewBoard(phone, anna, ben);
            await PhoneRun.CallAsync(await PhoneRun.LogInOverHttpAsync(ben), board.Id, "1H");
            phone.LogIn(anna);
            Open(phone, "ben", "My turn");
            // West answers East's 1H with 1S, which the backend records before the undo.
            phone.Do("tap Bid1", "tap BidS", "tap Confirm");
            lock (phone.Backend)
                Assert.Contains("1S", board.Calls);

            // Undo removes West's 1S from the backend and gives West the turn back, so the call
            // vanishes from the screen.
            phone.Do("tap Undo");

            lock (phone.Backend)
                Assert.Equal(new[] { "", "1H", "" }, board.Calls);
            Assert.True(Page().DisplayingBoard.MyTurn);
            Assert.DoesNotContain("1♠", phone.Screen);

            // An undo that cannot reach the backend leaves the page usable.
            phone.Do("tap Bid1", "tap BidS", "tap Confirm");
            await phone.StopBackendAsync();
            // A failed undo must not surface an error or leave IsBusy set; otherwise the page
            // would stay blocked.
            Assert.DoesNotContain("error:", phone.Do("tap Undo"));
            Assert.False(Page().IsBusy);
        }

        // D3: the backend refuses an undo before the player has called
        [Fact]
        public async Task RefusedUndoAlerts()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            NewBoard(phone, anna, ben);
            phone.LogIn(anna);
            // No one has called yet, so the board waits on the partner's tab and West has nothing
            // to undo.
            Open(phone, "ben", "Partner's turn");

            phone.Do("tap Undo");

            Assert.Contains("Your call could not be undone: you have made no call yet", phone.Screen);
            // The alert must be answered to close it before the test ends.
            phone.Do("answer OK");
        }

        // D4
        [Fact]
        public async Task NotesAreSavedToTheBackendAndTheCache()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            var board = await FinishedBoardAsync(phone, anna, ben, "1H");
            phone.LogIn(anna);
            Open(phone, "ben", "Finished");

            // Notes opens an editor, the text is typed into the field labelled Notes, and Save
            // sends it.
            phone.Do("tap Notes", "type Notes Lead the ace", "tap Save");

            // Notes are kept per player on the backend, so they are read back by West's id.
            lock (phone.Backend)
                Assert.Equal("Lead the ace", board.NotesOf(anna.Id));
            Assert.Equal("Lead the ace", (await Repository().GetAsync(board.Id)).Notes);
            // Saving also closes the editor.
            Assert.DoesNotContain("editor", phone.Screen);
        }

        // D5: a board scored with points
        [Fact]
        public async Task FinishedBoardShowsContractAndPointContractsWithStatistics()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            // An East opening of 2S followed by West's pass gives a board scored with points.
            await FinishedBoardAsync(phone, anna, ben, "2S");
            phone.LogIn(anna);
            Open(phone, "ben", "Finished");
            Assert.Contains("label \"Final contract\"", phone.Screen);
            Assert.Contains("\"2♠\"", phone.Screen);
            Assert.Contains("label \"10\"", phone.Screen);

            // Tapping the point contract row labelled 10 opens its statistics, which here count
            // one board of one.
            phone.Do("tap 10");

            Assert.Contains("\"1/1 (100%)\"", phone.Screen);
        }

        // D5: a starter topic board: the topic statistic in place of stars, and the correct bidding
        [Fact]
        public async Task FinishedStarterTopicBoardShowsTopicStatisticAndCorrectBidding()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            // A second pair plays the same deal first, so the deal has another result to compare
            // with.
            var (carl, dora) = (phone.SignUp("carl"), phone.SignUp("dora"));
            Deal deal;
            lock (phone.Backend)
                deal = phone.Backend.NextDeal(1, anna.Id, ben.Id);
            // The other pair's auction is 1NT then a pass. The 1NT shown under "Correct bidding"
            // is checked below.
            await PlayAsync(NewBoard(phone, carl, dora, deal), (dora, "1NT"), (carl, "Pass"));
            // An extra finished board with the same partner gives Next and Previous another board
            // to move to.
            await FinishedBoardAsync(phone, anna, ben, "1H");
            // West's own board on the shared deal: East opens 1D and West passes.
            await PlayAsync(NewBoard(phone, anna, ben, deal), (ben, "1D"), (anna, "Pass"));
            phone.LogIn(anna);

            Open(phone, "ben", "Finished");

            Assert.Contains("label \"One of a suit\"", phone.Screen);
            Assert.Contains("label \"0 out of 1\"", phone.Screen);
            Assert.Contains("label \"Correct bidding\"", phone.Screen);
            Assert.Contains("\"1NT\"", phone.Screen);
            Assert.False(Page().DisplayingBoard.ShowStars);

            // Next and Previous come back to this board: each board shown is built on the UI
            // thread, and this one is rebuilt without repeating its rows.
            var shown = Page().DisplayingBoard;
            var rows = shown.CorrectBidding.Count;
            var offThread = false;
            // The handler flags any PropertyChanged raised off the UI thread. The |= keeps the
            // flag true once any such event has been seen.
            Page().PropertyChanged += (_, _) => offThread |= !UiThread.Current.IsOnThread;
            phone.Do("tap Next", "tap Previous");
            // Returning to the board must give back the same view-model instance, with its
            // correct-bidding rows not appended a second time.
            Assert.Same(shown, Page().DisplayingBoard);
            Assert.Equal(rows, shown.CorrectBidding.Count);
            Assert.False(offThread);
        }

        // D5: a topic board above the starter level: stars, the ranking slide and the statistic
        [Fact]
        public async Task FinishedTopicBoardShowsStarsAndTheRankingSlide()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            Deal deal;
            lock (phone.Backend)
                deal = phone.Backend.NextDeal(4, anna.Id, ben.Id);
            await PlayAsync(NewBoard(phone, anna, ben, deal), (ben, "1D"), (anna, "Pass"));
            phone.LogIn(anna);
            Open(phone, "ben", "Finished");
            Assert.True(Page().DisplayingBoard.HasThreeStars);
            Assert.Contains("label \"Overcalls\"", phone.Screen);
            Assert.Contains("label \"3.0\"", phone.Screen);

            // The ranking slide lists the players ranked by stars; only West has played this deal.
            phone.Do("tap Star ranking");

            Assert.Contains("label \"Star ranking (1 players)\"", phone.Screen);
            Assert.Contains("label \"anna\"", phone.Screen);
        }

        // D6
        [Fact]
        public async Task HiddenBoardLeavesTheFinishedList()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            var board = await FinishedBoardAsync(phone, anna, ben, "1H");
            phone.LogIn(anna);
            Open(phone, "ben", "Finished");

            // Hide returns to the boards list without the partner's row and marks the board hidden
            // in the cache.
            phone.Do("tap Hide");

            Assert.Contains("title: Boards", phone.Screen);
            Assert.DoesNotContain("\"ben\"", phone.Screen);
            Assert.True(await Repository().IsHiddenAsync(board.Id));
        }

        // D7
        [Fact]
        public async Task NewGameWithPartnerOpensTheFirstNewBoard()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            NewBoard(phone, anna, ben);
            phone.LogIn(anna);
            Open(phone, "ben", "Partner's turn");
            phone.Do("tap New game with partner");
            // The popup offers how many boards to start; tapping 2 and Start creates that many on
            // the backend.
            Assert.Contains("=== popup NewBoardConfirmPopup", phone.Screen);

            phone.Do("tap 2", "tap Start");

            int[] created;
            lock (phone.Backend)
                created = phone.Backend.Boards.Skip(1).Select(b => b.Id).ToArray();
            Assert.Equal(2, created.Length);
            // The page switches to the first of the new boards and the popup closes.
            Assert.Equal(created[0], Page().DisplayingBoard.BoardId);
            Assert.DoesNotContain("=== popup", phone.Screen);
        }

        // D7: a guru takes fewer boards at once (one board with the guru open: at most two more)
        [Fact]
        public async Task NewGameWithGuruOffersFewerBoards()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            phone.Backend.GrantDays(anna.Id, 30);
            // The guru is a player the backend already holds, found by nickname rather than signed
            // up.
            var guru = phone.Backend.Players.First(p => p.NickName == "GuruStella");
            NewBoard(phone, anna, guru);
            phone.LogIn(anna);

            Open(phone, "GuruStella", "Partner's turn");
            phone.Do("tap New game with partner");

            // Only a count of 2 is offered, not 3 to 5.
            Assert.Contains("button [2]", phone.Screen);
            Assert.DoesNotContain("button [3]", phone.Screen);
            Assert.DoesNotContain("button [4]", phone.Screen);
            Assert.DoesNotContain("button [5]", phone.Screen);
            phone.Do("tap Cancel");
        }

        // D7: a topic not bought and too few bid points lead to the products
        [Fact]
        public async Task NewTopicGameWithTooFewBidPointsOffersProducts()
        {
            await using var phone = await PhoneRun.StartAsync();
            var (anna, ben) = Players(phone);
            Deal deal;
            lock (phone.Backend)
                deal = phone.Backend.NextDeal(1, anna.Id, ben.Id);
            NewBoard(phone, anna, ben, deal);
            phone.LogIn(anna);
            Open(phone, "ben", "Partner's turn");
            // Start on a topic deal the player has not bought, without enough bid points, asks to
            // buy the topic instead of creating boards.
            phone.Do("tap New game with partner", "tap Start");
            Assert.Contains("Buy topic One of a suit", phone.Screen);

            // Confirming opens the products page. No board is created, so the backend still holds
            // only the setup board.
            phone.Do("answer Confirm");

            Assert.Contains("ProductsPage", phone.Screen);
            lock (phone.Backend)
                Assert.Single(phone.Backend.Boards);
        }

        // D2: without subscription days a call stops at the subscription check
        [Fact]
        public async Task CallWithoutSubscriptionStopsAtTheCheck()
        {
            await using var phone = await PhoneRun.StartAsync();
            // Unlike Players, neither player is granted subscription days here.
            var anna = phone.SignUp("anna");
            var ben = phone.SignUp("ben");
            var board = NewBoard(phone, anna, ben);
            await PhoneRun.CallAsync(await PhoneRun.LogInOverHttpAsync(ben), board.Id, "1H");
            phone.LogIn(anna);
            Open(phone, "ben", "My turn");
            phone.Do("tap BidPass");

            phone.Do("tap Confirm");

            // Confirm stops at a prompt offering the store. After Cancel, the board still has its
            // three calls, so West's pass was never sent.
            Assert.Contains("[Go to store]", phone.Screen);
            phone.Do("answer Cancel");
            lock (phone.Backend)
                Assert.Equal(3, board.Calls.Count);
        }

        /// <summary>anna, who has subscription days, and her partner ben.</summary>
        static (Player anna, Player ben) Players(PhoneRun phone)
        {
            var anna = phone.SignUp("anna");
            // Only the app's player gets days; the partner only calls over HTTP.
            phone.Backend.GrantDays(anna.Id, 30);
            return (anna, phone.SignUp("ben"));
        }

        /// <summary>A board with west and east on the next deal they have not played, or on the deal given.</summary>
        static Board NewBoard(PhoneRun phone, Player west, Player east, Deal deal = null)
        {
            // Taking the lock keeps NextDeal and CreateBoard together, so the picked deal is used
            // before other backend access.
            lock (phone.Backend)
                return phone.Backend.CreateBoard(west, east, deal ?? phone.Backend.NextDeal(null, west.Id, east.Id));
        }

        /// <summary>A board on the first deal (North deals): east opens, west passes, the auction is over.</summary>
        static async Task<Board> FinishedBoardAsync(PhoneRun phone, Player west, Player east, string opening)
        {
            var board = NewBoard(phone, west, east);
            await PlayAsync(board, (east, opening), (west, "Pass"));
            return board;
        }

        /// <summary>The calls in order, each by its player over HTTP.</summary>
        static async Task PlayAsync(Board board, params (Player player, string call)[] calls)
        {
            // Each call is awaited before the next is sent, so the backend receives them in the
            // order given. Each call also logs its player in over HTTP anew.
            foreach (var (player, call) in calls)
                await PhoneRun.CallAsync(await PhoneRun.LogInOverHttpAsync(player), board.Id, call);
        }

        /// <summary>The live updates the player receives from now on (their JSON text).</summary>
        static async Task<List<string>> ListenAsync(HttpClient http)
        {
            // The hub's handler adds to this list off the test's thread, so both the handler and
            // Received lock on the list.
            var received = new List<string>();
            // The hub connects with the bearer token taken from the client's Authorization header,
            // so it receives the same player's messages.
            var hub = new HubConnectionBuilder()
                .WithUrl(new Uri(http.BaseAddress, "hubs/chat"), o => o.AccessTokenProvider = () => Task.FromResult(http.DefaultRequestHeaders.Authorization.Parameter))
                .Build();
            hub.On<JsonElement>("ReceiveMessage", message => { lock (received) received.Add(message.GetRawText()); });
            await hub.StartAsync();
            return received;
        }

        /// <summary>
        /// Searches the raw JSON for the id in quotes. For board 7 it looks for "7" in quotes, so a
        /// 17 or an unquoted 7 does not match.
        /// </summary>
        static bool Received(List<string> messages, Board board)
        {
            lock (messages)
                return messages.Any(m => m.Contains($"\"{board.Id}\""));
        }

        /// <summary>Logs in through LoginPage and waits until the tabs are up.</summary>
        /// <summary>Opens the partner's first board on the tab of the boards list once it is listed.</summary>
        static void Open(PhoneRun phone, string partner, string tab)
        {
            // The tab is tapped first, then the partner's row once its label shows. The wait for
            // the BoardPage header ensures the view model is bound before it is read.
            phone.Do("tap " + tab);
            phone.WaitFor($"label \"{partner}\"");
            phone.Do("tap " + partner);
            phone.WaitFor("--- BoardPage");
        }

        /// <summary>The board page's view model, as the page on screen binds it.</summary>
        static BoardPageViewModel Page() =>
            UiThread.Current.Invoke(() => (BoardPageViewModel)Screen.Current(Screen.TopPage()).BindingContext);

        /// <summary>
        /// Resolved from the app's own container on the UI thread, so it reads the same cache the
        /// app writes.
        /// </summary>
        static IFinishedBoardRepository Repository() =>
            UiThread.Current.Invoke(() => App.ContainerProvider.Resolve<IFinishedBoardRepository>());
    }
}
