/*
 * Drives the New board tab end to end through a PhoneRun. Each test starts a phone and its
 * in-process backend, signs players up, and puts boards and subscription days straight onto the
 * backend before logging in through the app. It then taps and types on screen, asserting on the
 * rendered screen text and on backend state. SelectPartner waits for the partner and guru lists,
 * and Shows waits for the app to finish before checking text, so steps run in screen order. Most
 * backend reads and writes are taken under lock(phone.Backend).
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Bid72Server;
using DorraNor.DAL.Repositories;
using Xunit;

namespace DorraNor.Tests.Jobs
{
    /// <summary>The New board tab: E1-E5 and E9.</summary>
    public class NewBoardJobsTests
    {
        [Fact]
        public async Task EveryRowStopsAtTheSubscriptionCheckForANewPlayer()
        {
            await using var phone = await PhoneRun.StartAsync();
            // days: 0 skips GrantDays, so anna has no subscription and every row tapped below must
            // stop at the store alert.
            LogIn(phone, phone.SignUp("anna"), days: 0);

            foreach (var row in new[] { "Random boards", "Topic boards", "Magazine contest", "Bid with a pro" })
            {
                // Each pass starts from the tab again. Cancel must leave the alert and land back
                // on NewBoardPage, which the next pass depends on.
                phone.Do("tap New board", "tap " + row);
                Shows(phone, "buttons: [Go to store] | [Cancel]");
                phone.Do("answer Cancel");
                Shows(phone, "--- NewBoardPage");
            }

            // The loop ends on NewBoardPage, so the row can be tapped directly; this time the
            // other answer must lead to SubscriptionPage.
            phone.Do("tap Bid with a pro", "answer Go to store");
            Shows(phone, "--- SubscriptionPage");
        }

        [Fact]
        public async Task PickingAPartnerOrAGuruCreatesABoardAndOpensIt()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            var bob = phone.SignUp("bob");
            // A board made beforehand makes bob an existing partner. It also counts in
            // PartnersOnBoards below, which is why bob appears twice there.
            BoardWith(phone, anna, bob);
            LogIn(phone, anna);

            // The page loads its list when navigated to and again when it appears.
            SelectPartner(phone);
            Shows(phone, "label \"Partners\"");
            // Single guards against the list being appended twice when it loads on navigation and
            // again on appearing.
            Assert.Single(Regex.Matches(phone.Screen, "label \"bob\""));
            Assert.Single(Regex.Matches(phone.Screen, "label \"GuruIvo\""));

            phone.Do("tap bob");
            // Tapping a partner opens the new board on the Boards tab's stack, while the New board
            // tab's stack returns to its root.
            Shows(phone, "*NavigationPage[BoardsPage \"Boards\" > BoardPage \"Board ");
            Shows(phone, "NavigationPage[NewBoardPage \"New board\"]");

            SelectPartner(phone);
            phone.Do("tap GuruIvo");
            Shows(phone, "--- BoardPage");
            // Sorted ordinally, uppercase 'G' (71) comes before lowercase 'b' (98): the guru
            // board, then the prepared and the tapped bob boards.
            Assert.Equal(new[] { "GuruIvo", "bob", "bob" }, PartnersOnBoards(phone, anna));
        }

        [Fact]
        public async Task AGuruWithTheMostBoardsIsRefusedWithAnAlert()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            var stella = phone.Backend.FindPlayer(1);
            // Fills anna's boards with this guru up to the default limit, so the next one must be
            // refused.
            for (var i = 0; i < Belnolin.Core.Shared.Infrastructure.Constants.MaximumGuruBoardsDefault; i++)
                BoardWith(phone, anna, stella);
            LogIn(phone, anna);

            SelectPartner(phone);
            phone.Do("tap GuruStella");

            Shows(phone, "The maximum number of 5 active boards with Guru GuruStella has been exceeded.");
            phone.Do("answer Ok");
            // Still only the five prepared boards, so the refused tap created none. The literal 5
            // here and in the message assumes the default limit is 5.
            Assert.Equal(5, PartnersOnBoards(phone, anna).Length);
        }

        [Fact]
        public async Task SearchStartsABoardWithAKnownPlayerAndInvitesANewOne()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            phone.SignUp("carol");
            LogIn(phone, anna);

            SelectPartner(phone);
            // carol already has an account, so Invite opens a board at once with no popup.
            phone.Do("type Nickname or e-mail address of your partner carol", "tap Invite");
            Shows(phone, "--- BoardPage");

            SelectPartner(phone);
            // An address no player has opens the invite popup. Confirming must create that player
            // with the typed first name and a board with them.
            phone.Do("type Nickname or e-mail address of your partner nora@example.org", "tap Invite");
            Shows(phone, "=== popup InvitePartnerConfirmationPopup");
            Shows(phone, "nora@example.org does not play yet.");
            phone.Do("type First name Nora", "tap Confirm");

            Shows(phone, "--- BoardPage");
            Assert.DoesNotContain("=== popup", phone.Screen);
            var nora = phone.Backend.Players.Single(p => p.Email == "nora@example.org");
            Assert.Equal("Nora", nora.FirstName);
            // nora's nickname comes from the backend, so the expected names are sorted with the
            // same ordinal comparer that PartnersOnBoards uses.
            Assert.Equal(new[] { "carol", nora.NickName }.OrderBy(n => n, StringComparer.Ordinal), PartnersOnBoards(phone, anna));
        }

        [Fact]
        public async Task SearchRefusesOwnNameReportsUnknownNicknameAndCancelledInviteInvitesNoOne()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            LogIn(phone, anna);
            SelectPartner(phone);

            // anna's own address is refused even though she typed her e-mail rather than her
            // nickname.
            phone.Do("type Nickname or e-mail address of your partner anna@example.org", "tap Invite");
            Shows(phone, "You cannot choose yourself (anna@example.org) as partner.");

            phone.Do("type Nickname or e-mail address of your partner nobody", "tap Invite");
            Shows(phone, "No player found with nickname nobody.");

            // A top-level domain of more than three letters is an e-mail address too.
            phone.Do("type Nickname or e-mail address of your partner nora@example.info", "tap Invite");
            Shows(phone, "nora@example.info does not play yet.");
            // Cancel must close the popup without creating the player or a board, as the next
            // three asserts check.
            phone.Do("tap Cancel");
            Assert.DoesNotContain("=== popup", phone.Screen);
            Shows(phone, "--- SelectPartnerPage");
            Assert.DoesNotContain(phone.Backend.Players, p => p.Email == "nora@example.info");
            Assert.Empty(PartnersOnBoards(phone, anna));
        }

        [Fact]
        public async Task HashNumberHashAsksForThatDealWithThePickedPartner()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            var bob = phone.SignUp("bob");
            BoardWith(phone, anna, bob);
            BoardWith(phone, anna, bob);
            LogIn(phone, anna);

            SelectPartner(phone);
            // The typed #1# asks for deal 1 with the partner tapped. anna already holds deals 1
            // and 2 with bob, so the sorted deal numbers become 1, 1, 2.
            phone.Do("type Nickname or e-mail address of your partner #1#", "tap bob");
            Shows(phone, "--- BoardPage");
            lock (phone.Backend)
                Assert.Equal(new[] { 1, 1, 2 }, phone.Backend.BoardsOf(anna).Select(b => b.Deal.Number).OrderBy(n => n));

            SelectPartner(phone);
            // Deal 99 is refused with an alert that must be answered before the page is usable
            // again.
            phone.Do("type Nickname or e-mail address of your partner #99#", "tap bob");
            Shows(phone, "Invalid boardnumber or id specified");
            phone.Do("answer Ok");
        }

        [Fact]
        public async Task HidingAPartnerHidesTheirBoardsAndDropsThemFromTheList()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            var bob = phone.SignUp("bob");
            // The finished board lands in the app's local finished-board cache, where hiding bob
            // must also mark it hidden.
            var finished = BoardWith(phone, anna, bob, finished: true);
            LogIn(phone, anna);
            var cache = App.ContainerProvider.Resolve<IFinishedBoardRepository>();

            SelectPartner(phone);
            phone.Do("tap Hide");

            // Hiding runs asynchronously, so the test waits for bob's row to go before the assert
            // below checks that it has.
            phone.WaitFor(screen => !screen.Contains("label \"bob\""));
            Assert.DoesNotContain("label \"bob\"", phone.Screen);
            Shows(phone, "label \"GuruIvo\"");
            lock (phone.Backend)
                Assert.Contains(bob.Id, phone.Backend.HiddenPartners[anna.Id]);
            // The local cache, not only the backend's hidden-partner set, must mark bob's finished
            // board hidden.
            Assert.True(await cache.IsHiddenAsync(finished.Id));
        }

        [Fact]
        public async Task WithoutTheBackendHidingSearchingAndComingBackLeaveThePageUsable()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            BoardWith(phone, anna, phone.SignUp("bob"));
            LogIn(phone, anna);
            SelectPartner(phone);
            // The backend is stopped only after the page has loaded, so every action below fails
            // on the network rather than on an empty page.
            await phone.StopBackendAsync();

            Assert.DoesNotContain("error:", phone.Do("tap Hide"));
            Shows(phone, "label \"bob\"");
            Assert.DoesNotContain("error:", phone.Do("type Nickname or e-mail address of your partner nobody", "tap Invite"));
            // Leaving and reopening the page must still work, and Invite must not stay disabled
            // after the failed search.
            phone.Do("back", "tap Random boards");

            Shows(phone, "--- SelectPartnerPage");
            Assert.DoesNotContain("[Invite] (disabled)", phone.Screen);
        }

        [Fact]
        public async Task GuruHelpOpensFromTheHeaderAndTheExplanationFromAGuruRow()
        {
            await using var phone = await PhoneRun.StartAsync();
            LogIn(phone, phone.SignUp("anna"));
            SelectPartner(phone);

            // Index 0 is the info icon in the Gurus header. Index 2 is the icon on a guru row
            // whose explanation is titled Intermediate.
            phone.TapNth("icon_info.png", 0);
            Shows(phone, "--- GurusHelpPage");

            phone.Do("back");
            phone.TapNth("icon_info.png", 2);
            Shows(phone, "--- GuruExplanationPage");
            Shows(phone, "title: Intermediate");
        }

        [Fact]
        public async Task PartnershipsPageFromSettingsListsAndBlocksThePartners()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            BoardWith(phone, anna, phone.SignUp("bob"));
            BoardWith(phone, anna, phone.Backend.FindPlayer(3));
            LogIn(phone, anna);

            phone.Do("tap Settings", "tap Partners");

            Shows(phone, "--- PartnershipsPage");
            Shows(phone, "label \"bob Tester\"");
            Shows(phone, "label \"Erik Expert\"");
            Assert.Single(Regex.Matches(phone.Screen, "label \"belnolin guru\""));

            // After Block, anna's backend partners must hold only player 3.
            phone.Do("tap Block");
            Assert.DoesNotContain("bob Tester", phone.Screen);
            Assert.Contains("label \"Erik Expert\"", phone.Screen);
            lock (phone.Backend)
                Assert.Equal(new[] { 3 }, phone.Backend.PartnersOf(anna).Select(p => p.Id));
        }

        /// <summary>SelectPartnerPage from the New board tab, once its partners and gurus are listed.</summary>
        static void SelectPartner(PhoneRun phone)
        {
            // Waiting for the Gurus label means both lists have loaded before a test taps a row.
            phone.Do("tap New board", "tap Random boards");
            Shows(phone, "label \"Gurus\"");
        }

        /// <summary>Asserts that the screen shows the text once the app's work is done.</summary>
        static void Shows(PhoneRun phone, string text)
        {
            // If the wait ends without the text, this assert fails with the missing text and the
            // whole screen in its message.
            phone.WaitFor(screen => screen.Contains(text));
            Assert.True(phone.Screen.Contains(text), $"not shown: {text}\n{phone.Screen}");
        }

        /// <summary>Logs in through the app, with days granted in-process unless none are asked for.</summary>
        static void LogIn(PhoneRun phone, Player player, int days = 30)
        {
            // Zero or negative days grant nothing, which leaves a new player with no subscription.
            if (days > 0)
                phone.Backend.GrantDays(player.Id, days);
            phone.LogIn(player);
        }

        /// <summary>A board of the two on the backend, on a deal neither has played; finished after all pass.</summary>
        static Board BoardWith(PhoneRun phone, Player player, Player partner, bool finished = false)
        {
            lock (phone.Backend)
            {
                // The board is made directly on the backend, not through the app, under the same
                // lock the other helpers take.
                var board = phone.Backend.CreateBoard(player, partner, phone.Backend.NextDeal(null, player.Id, partner.Id));
                // An empty call counts as a pass here. The seat on turn, West or East, calls until
                // the board reports that it is finished.
                while (finished && !board.IsFinished)
                    board.Place(board.NextSeat == Belnolin.Core.Shared.Enum.PositionType.West ? board.WestId : board.EastId, "");
                return board;
            }
        }

        static string[] PartnersOnBoards(PhoneRun phone, Player player)
        {
            lock (phone.Backend)
                return phone.Backend.BoardsOf(player).Select(b => phone.Backend.FindPlayer(b.PartnerOf(player.Id)).NickName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
    }
}
