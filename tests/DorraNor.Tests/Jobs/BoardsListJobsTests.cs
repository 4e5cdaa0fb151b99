using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Bid72Server;
using DorraNor.Controls;
using DorraNor.DAL;
using DorraNor.Services;
using DorraNor.ViewModels;
using DorraNor.Views;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace DorraNor.Tests.Jobs
{
    /// <summary>
    /// Boards tab (C1-C4): the lists, the finished boards cache with its search and filter, hiding
    /// and opening boards. Boards are made and played over HTTP as the players, West making them.
    /// </summary>
    public class BoardsListJobsTests
    {
        [Fact]
        public async Task ListsSplitByTurnOnActivationRefreshAndResume()
        {
            await using var phone = await NewPhone();
            var (anna, bert) = (phone.SignUp("anna"), phone.SignUp("bert"));
            phone.Backend.GrantDays(anna.Id, 30);
            phone.LogIn(anna);
            Assert.Contains("tab [New board] (current)", phone.WaitFor(s => s.Contains("MainPage{")));

            // Deals 1-4 have North, East, South and West dealing: robots pass, so 1 and 2 wait for
            // East (bert), 3 and 4 for West (anna); deal 1 is then played out.
            using var west = await PhoneRun.LogInOverHttpAsync(anna);
            using var east = await PhoneRun.LogInOverHttpAsync(bert);
            var ids = new int[4];
            for (var i = 0; i < 4; i++)
                ids[i] = await PhoneRun.CreateBoardAsync(west, bert);
            await Finish(west, east, ids[0]);

            phone.Do("tap Boards");
            Assert.Equal(new[] { 3, 4 }, ListedDeals(phone.WaitFor(s => ListedDeals(s).Length == 2)).OrderBy(n => n));
            Assert.Matches(@"label ""My turn""\r?\n\s+label ""2""", phone.Screen);
            Assert.Equal(new[] { 3, 4 }, ids.Where(id => TurnOf(phone, id, anna)).Select(id => DealOf(phone, id)));
            Assert.Equal(2, PhoneBadgeService.Badge);
            Assert.Equal(new[] { 2 }, ListedDeals(phone.Do("tap Partner's turn")));

            // Bert bids on deal 2: a pull on the list moves it to anna's turn.
            await PhoneRun.CallAsync(east, ids[1], "1C");
            Pull(phone);
            Assert.Empty(ListedDeals(phone.Screen));
            Assert.Equal(new[] { 2, 3, 4 }, ListedDeals(phone.Do("tap My turn")).OrderBy(n => n));

            // The board page agrees that it is anna's turn (deal 2 is on top: it changed last).
            phone.Do("tap 2");
            phone.WaitFor(s => s.Contains("> BoardPage"));
            var shown = OnUi(() => ((BoardPageViewModel)Shown().BindingContext).DisplayingBoard);
            Assert.Equal((ids[1], true), (shown.BoardId, shown.MyTurn));
            phone.Do("back");

            // Anna bids on deal 3 elsewhere; on resume the lists load again.
            await PhoneRun.CallAsync(west, ids[2], "1D");
            OnUi(() => Application.Current.SendResume());
            Assert.Equal(new[] { 2, 4 }, ListedDeals(phone.WaitFor(s => ListedDeals(s).Length == 2)).OrderBy(n => n));
        }

        [Fact]
        public async Task FinishedBoardsSearchFilterAndLoadMore()
        {
            await using var phone = await NewPhone();
            var (anna, bert, carl) = (phone.SignUp("anna"), phone.SignUp("bert"), phone.SignUp("carl"));
            phone.Backend.GrantDays(anna.Id, 30);
            using var west = await PhoneRun.LogInOverHttpAsync(anna);
            using var east = await PhoneRun.LogInOverHttpAsync(bert);
            using var third = await PhoneRun.LogInOverHttpAsync(carl);
            var ids = new int[22];
            for (var i = 0; i < 21; i++)
                await Finish(west, east, ids[i] = await PhoneRun.CreateBoardAsync(west, bert));
            await Finish(west, third, ids[21] = await PhoneRun.CreateBoardAsync(west, carl));
            await third.PostAsJsonAsync($"api/board/{ids[21]}/chat/send", new { Text = "Was that a slam try?" });
            await west.PostAsJsonAsync($"api/boards/{ids[4]}/updateNotes", new { Notes = "lead a spade" });
            await west.PostAsync($"api/boards/finished/{ids[20]}/observe", null);

            // Only finished boards: that tab, newest first, 20 rows until the list is scrolled down.
            phone.LogIn(anna);
            Assert.Equal(Enumerable.Range(3, 20).Reverse(), ListedDeals(phone.WaitFor(s => ListedDeals(s).Length > 0)));
            ScrollToEnd(phone);
            Assert.Equal(new[] { 2, 1 }, ListedDeals(phone.WaitFor(s => ListedDeals(s).Length > 20)).Skip(20));
            phone.Do("tap Settings", "tap Boards");
            Assert.Equal(Enumerable.Range(3, 20).Reverse(), ListedDeals(phone.WaitFor(s => ListedDeals(s).Length == 20)));

            Assert.Equal(22, Found(phone, "Partner name", "car"));
            Assert.Equal(22, Found(phone, "Chat text", "slam"));
            Assert.Equal(5, Found(phone, "Notes", "spade"));
            Assert.Equal(12, Found(phone, "Board number", "12"));

            // A period in the past holds none; one up to today holds all. Unread first puts the
            // board anna opened (deal 21) last.
            var dates = Dates(OpenFilter(phone, "tap Within a period"));
            Apply(phone, $"type {dates[0]} 01/01/2025", $"type {dates[1]} 31/01/2025");
            Assert.Empty(ListedDeals(phone.WaitFor(s => ListedDeals(s).Length == 0)));
            OpenFilter(phone, $"type 31/01/2025 {DateTime.Today:dd/MM/yyyy}");
            Apply(phone, "type Most recent first Unread first");
            Assert.Equal(Enumerable.Range(2, 19).Reverse().Prepend(22), ListedDeals(phone.WaitFor(s => ListedDeals(s).Length > 0)));
            ScrollToEnd(phone);
            Assert.Equal(new[] { 1, 21 }, ListedDeals(phone.WaitFor(s => ListedDeals(s).Length > 20)).Skip(20));
        }

        [Fact]
        public async Task HideAndShowFinishedBoardsLocally()
        {
            await using var phone = await NewPhone();
            var (anna, bert) = (phone.SignUp("anna"), phone.SignUp("bert"));
            phone.Backend.GrantDays(anna.Id, 30);
            using var west = await PhoneRun.LogInOverHttpAsync(anna);
            using var east = await PhoneRun.LogInOverHttpAsync(bert);
            for (var i = 0; i < 3; i++)
                await Finish(west, east, await PhoneRun.CreateBoardAsync(west, bert));
            phone.LogIn(anna);
            Assert.Equal(new[] { 3, 2, 1 }, ListedDeals(phone.WaitFor(s => ListedDeals(s).Length > 0)));

            // The top row's context action hides it; a forced download keeps it hidden.
            Assert.Equal(new[] { 2, 1 }, ListedDeals(phone.Do("tap hide")));
            Pull(phone);
            Assert.Equal(new[] { 2, 1 }, ListedDeals(phone.WaitFor(s => ListedDeals(s).Length > 0)));

            // Listed with the hidden ones, it can be shown again.
            OpenFilter(phone);
            Assert.Equal(new[] { 3, 2, 1 }, ListedDeals(Apply(phone, "tap Include hidden boards")));
            phone.Do("tap show");
            OpenFilter(phone);
            Assert.Equal(new[] { 3, 2, 1 }, ListedDeals(Apply(phone, "tap Include hidden boards")));

            phone.Do("tap Hide all");
            Assert.Empty(ListedDeals(phone.WaitFor(s => ListedDeals(s).Length == 0)));
            phone.Do("tap Show all");
            Assert.Equal(new[] { 3, 2, 1 }, ListedDeals(phone.WaitFor(s => ListedDeals(s).Length > 0)));
        }

        [Fact]
        public async Task OpenBoardsAndMarkFinishedOneObserved()
        {
            await using var phone = await NewPhone();
            var (anna, bert) = (phone.SignUp("anna"), phone.SignUp("bert"));
            phone.Backend.GrantDays(anna.Id, 30);
            using var west = await PhoneRun.LogInOverHttpAsync(anna);
            using var east = await PhoneRun.LogInOverHttpAsync(bert);
            var ids = new int[4];
            for (var i = 0; i < 4; i++)
                ids[i] = await PhoneRun.CreateBoardAsync(west, bert);
            await Finish(west, east, ids[0]);
            phone.LogIn(anna);
            Assert.Equal(new[] { 4, 3 }, ListedDeals(phone.WaitFor(s => ListedDeals(s).Length > 0)));

            // The board page gets the list's boards and opens the one tapped.
            phone.Do("tap 4");
            phone.WaitFor(s => s.Contains("> BoardPage"));
            var board = OnUi(() => (BoardPageViewModel)Shown().BindingContext);
            Assert.Equal(new[] { ids[3], ids[2] }, OnUi(() => board.Auctions.Select(a => a.BoardId).ToArray()));
            Assert.Equal((ids[3], false), OnUi(() => (board.DisplayingBoard.BoardId, board.DisplayingBoard.FinishedAuction)));
            phone.Do("back");

            // The unopened finished board: opened, it is observed on the backend and in the cache
            // (the tab's unread count goes).
            Assert.Matches(OneUnread, phone.Do("tap Finished"));
            phone.Do("tap bert");
            phone.WaitFor(s => s.Contains("> BoardPage"));
            board = OnUi(() => (BoardPageViewModel)Shown().BindingContext);
            Assert.Equal((ids[0], true), OnUi(() => (board.DisplayingBoard.BoardId, board.DisplayingBoard.FinishedAuction)));
            lock (phone.Backend)
                Assert.Contains(anna.Id, BoardOf(phone, ids[0]).Opened);
            phone.Do("back");
            Assert.DoesNotMatch(OneUnread, phone.WaitFor(s => !Regex.IsMatch(s, OneUnread)));
        }

        [Fact]
        public async Task UpgradedCacheKeepsItsBoards()
        {
            await using var phone = await NewPhone();
            var anna = phone.SignUp("anna");
            phone.LogIn(anna);
            phone.WaitFor(s => s.Contains("MainPage{"));

            // The cache an older app left: the database at the first migration, holding a board
            // the backend no longer lists.
            SqliteConnection.ClearAllPools();
            File.Delete(DependencyService.Get<IDatabasePath>().Path);
            using (var context = new Bid72Context())
            {
                context.GetService<IMigrator>().Migrate("20190730111850_BoardCacheRestructure");
                context.Database.ExecuteSqlRaw(
                    "INSERT INTO Board (BoardId, BoardNumber, Dealer, EastHand, EastObservingStatus, EastPlayerId, EastPlayerName, HasMessages, HasUnreadMessage, IsHidden, LastModified, Points, Stars, TopicBoard, WestHand, WestObservingStatus, WestPlayerId, WestPlayerName, ActualCalls) "
                  + "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}, {18})",
                    4242, 7, 2, "432|432|432|5432", 1, 99, "bert", 0, 0, 0, DateTime.UtcNow, 10, 0, 0, "AKQJ|AKQ|AKQ|AKQ", 1, anna.Id, "anna", "|1H||||");
            }

            // Started again, the app migrates it to the latest and lists the board from the cache.
            phone.Restart();
            phone.WaitFor(s => s.Contains("--- BoardsPage"));
            Assert.Equal(new[] { 7 }, ListedDeals(phone.Do("tap Finished")));
        }

        // ---- helpers: the backend over HTTP as a player, and the phone's list ----

        /// <summary>The phone on a new device, the app's shared state as in a new process.</summary>
        static Task<PhoneRun> NewPhone()
        {
            App.ResetAppSettings();
            return PhoneRun.StartAsync();
        }

        /// <summary>The Finished tab counting one unread board.</summary>
        const string OneUnread = @"label ""Finished""\r?\n\s+label ""1""";

        /// <summary>One heart by whoever is on turn, then passes until the auction is over.</summary>
        static async Task Finish(HttpClient west, HttpClient east, int boardId)
        {
            await PhoneRun.CallAsync(west, boardId, "1H");
            await PhoneRun.CallAsync(east, boardId, "1H");
            for (var i = 0; i < 3; i++)
            {
                await PhoneRun.CallAsync(west, boardId, "Pass");
                await PhoneRun.CallAsync(east, boardId, "Pass");
            }
        }

        static Bid72Server.Board BoardOf(PhoneRun phone, int id)
        {
            lock (phone.Backend)
                return phone.Backend.Boards.Single(b => b.Id == id);
        }

        static int DealOf(PhoneRun phone, int id) => BoardOf(phone, id).Deal.Number;

        static bool TurnOf(PhoneRun phone, int id, Player player)
        {
            lock (phone.Backend)
                return BoardOf(phone, id).IsTurnOf(player.Id);
        }

        /// <summary>The deal numbers of the rows of the boards list shown, top first.</summary>
        internal static int[] ListedDeals(string screen) =>
            Regex.Matches(screen, @"item \d+:\r?\n\s+label ""(\d+)""").Select(m => int.Parse(m.Groups[1].Value)).ToArray();

        /// <summary>Opens the filter page and runs the commands there.</summary>
        static string OpenFilter(PhoneRun phone, params string[] commands)
        {
            phone.Do("tap tune");
            phone.WaitFor(s => s.Contains("--- FinishedBoardsFilterPage"));
            return phone.Do(commands);
        }

        /// <summary>Runs the commands on the filter page, then done: back on the list once it has reloaded.</summary>
        static string Apply(PhoneRun phone, params string[] commands)
        {
            phone.Do(commands);
            phone.Do("tap done");
            return phone.WaitFor(s => s.Contains("--- BoardsPage"));
        }

        /// <summary>
        /// Picks what the search box looks at on the filter page (when it looks at something
        /// else), then searches: the deal of the single row found.
        /// </summary>
        static int Found(PhoneRun phone, string on, string text)
        {
            var placeholder = Regex.Match(phone.Screen, @"searchbar \((.+?)\)").Groups[1].Value;
            if (placeholder != on)
            {
                OpenFilter(phone);
                Apply(phone, $"type {placeholder} {on}");
            }

            phone.Do($"type {on} {text}");
            return ListedDeals(phone.WaitFor(s => ListedDeals(s).Length == 1)).Single();
        }

        /// <summary>The dates the filter page's date pickers show.</summary>
        static string[] Dates(string screen) => Regex.Matches(screen, @"datepicker: ""(.+?)""").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>Scrolls the boards list down to its last row, as a finger does.</summary>
        static void ScrollToEnd(PhoneRun phone)
        {
            OnUi(() =>
            {
                var list = Find<CustomListView>(Shown());
                var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                list.SendCellAppearing(rows[rows.Count - 1]);
            });
            phone.Do("screen");
        }

        static T OnUi<T>(Func<T> func) => UiThread.Current.Invoke(func);

        static void OnUi(Action action) => UiThread.Current.Invoke(action);

        /// <summary>The page on screen.</summary>
        static Page Shown() => Screen.Current(Screen.TopPage());

        static T Find<T>(Element element) where T : Element =>
            element as T ?? ((IElementController)element).LogicalChildren.Select(Find<T>).FirstOrDefault(found => found != null);

        /// <summary>Pulls the boards list down, as the phone's pull to refresh does.</summary>
        static void Pull(PhoneRun phone)
        {
            OnUi(() => ((IListViewController)Find<CustomListView>(Shown())).SendRefreshing());
            phone.Do("screen");
        }
    }
}
