/*
 * Exercises the Settings tab end to end. Each test starts a phone with its own backend, signs up a
 * player, and may change backend data before logging in and opening Settings. It then drives pages
 * with typed commands and checks the printed screen, the top page's view model, the backend's
 * state, and the app's current player and stored credentials. Gestures that have no command, such
 * as a list cell coming into view or a pull to refresh, are raised on the UI thread directly on
 * the page's controls. After that the screen is printed again.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bid72Server;
using DorraNor.ViewModels;
using Phone;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;
using Xunit;

namespace DorraNor.Tests.Jobs
{
    /// <summary>The Settings tab (B1-B8) and logging out from it (A7).</summary>
    public class SettingsJobsTests
    {
        /// <summary>Logged in on a new device, on the Settings tab.</summary>
        static async Task<(PhoneRun phone, Player player)> OnSettingsAsync(string nickName, Action<PhoneRun, Player> before = null)
        {
            // The caller owns the returned phone and disposes it. The hook runs before login, so
            // data it puts on the backend is what the app loads at sign-in. Waiting for the
            // Settings tab makes sure the main page exists before it is tapped.
            var phone = await PhoneRun.StartAsync();
            var player = phone.SignUp(nickName);
            before?.Invoke(phone, player);
            phone.LogIn(player);
            phone.WaitFor("tab [Settings]");
            phone.Do("tap Settings");
            return (phone, player);
        }

        /// <summary>The view model of the page on screen.</summary>
        static T ViewModel<T>() => UiThread.Current.Invoke(() =>
            (T)Screen.Current(Screen.TopPage()).BindingContext);

        [Fact]
        public async Task SettingsMenuShowsDaysPointsLanguageAndOpensEachPage()
        {
            // One day and seven points are granted before login so the menu shows them as loaded
            // at sign-in.
            var (phone, _) = await OnSettingsAsync("anna", (p, player) =>
            {
                p.Backend.GrantDays(player.Id, 1);
                p.Backend.GrantBidPoints(player.Id, 7);
            });
            await using var _ = phone;

            Assert.Contains("\"1 day left\"", phone.Screen);
            Assert.Contains("\"7\"", phone.Screen);
            Assert.Contains("\"English\"", phone.Screen);
            // Each menu item pushes its page onto the Settings stack, and back must show Settings
            // again on its own, which proves the page was popped before the next item is tried.
            foreach (var (item, page) in new[] { ("Profile", "ProfilePage"), ("Subscription", "SubscriptionPage"), ("BidPoints", "ProductsPage"), ("Language", "LanguagePage"), ("Mailbox", "MailboxPage"), ("Feedback", "ContactUsPage") })
            {
                Assert.Contains("SettingsPage \"Settings\" > " + page, phone.Do("tap " + item));
                Assert.Contains("*NavigationPage[SettingsPage \"Settings\"]*", phone.Do("back"));
            }
        }

        [Fact]
        public async Task ProfileSaveUpdatesBackendAndCurrentPlayer()
        {
            var (phone, player) = await OnSettingsAsync("anna");
            await using var _ = phone;

            phone.Do("tap Profile");
            // Save starts disabled until a field changes; the version shown is the app assembly's
            // version in three parts, e.g. 1.2.3.
            Assert.Contains("button #Save [Save] (disabled)", phone.Screen);
            Assert.Contains($"\"{typeof(App).Assembly.GetName().Version.ToString(3)} - (", phone.Screen);

            // Saving returns to Settings, and the new nickname reaches both the backend's player
            // object and the app's current player.
            phone.Do("type NickName annie", "tap Save");

            Assert.Contains("*NavigationPage[SettingsPage \"Settings\"]*", phone.Screen);
            Assert.Equal("annie", player.NickName);
            Assert.Equal("annie", App.CurrentPlayer.NickName);
        }

        [Fact]
        public async Task ProfileFlagsTakenAndEmptyNickNameOnThePage()
        {
            // A second player named bob is signed up before login, and typing Bob is refused as
            // taken even though the case differs.
            var (phone, player) = await OnSettingsAsync("anna", (p, _) => p.SignUp("bob"));
            await using var _ = phone;

            phone.Do("tap Profile", "type NickName Bob", "tap Save");
            Assert.Contains("label \"The nickname Bob is already taken.\"", phone.Screen);

            // The entry's text is set to empty on the UI thread, which owns the controls.
            UiThread.Current.Invoke(() => ((Entry)Screen.Find("NickName", i => i.Type != null).Element).Text = "");
            phone.Do("tap Save");
            Assert.Contains("label \"Nickname is required.\"", phone.Screen);
            Assert.Contains("ProfilePage", phone.Screen);
            // Neither refused save changes the backend's nickname.
            Assert.Equal("anna", player.NickName);
        }

        [Fact]
        public async Task ClubPickedOnSearchComesBackToProfileAndIsTickedOnceSaved()
        {
            var (phone, player) = await OnSettingsAsync("anna");
            await using var _ = phone;

            // The search text narrows the club list, so a club whose name lacks it drops out.
            phone.Do("tap Profile", "tap Club", "type Search slam");
            Assert.Contains("modal: ClubSelectionPage", phone.Screen);
            Assert.DoesNotContain("Northern Trumps", phone.Screen);

            // Picking a club closes the modal and shows the choice on the profile before anything
            // is saved.
            phone.Do("tap Grand Slam Society");
            Assert.DoesNotContain("modal:", phone.Screen);
            Assert.Contains("label \"Grand Slam Society\"", phone.Screen);
            // Reopening the club list after saving checks which club is ticked.
            phone.Do("tap Save", "tap Profile", "tap Club");

            // The picked club is stored as id 2 on both the backend player and the app's current
            // player.
            Assert.Equal(2, player.ClubId);
            Assert.Equal(2, App.CurrentPlayer.ClubId);
            Assert.Equal("Grand Slam Society", ViewModel<ClubSelectionPageViewModel>().Clubs.Single(c => c.Selected).Name);
        }

        [Fact]
        public async Task DeleteProfileAfterConfirmErasesAndOpensIntroduction()
        {
            var (phone, player) = await OnSettingsAsync("anna");
            await using var _ = phone;

            // Answering No closes the confirm popup and leaves the player on the backend.
            phone.Do("tap Profile", "tap Delete profile", "tap No");
            Assert.DoesNotContain("popup", phone.Screen);
            Assert.Contains(player, phone.Backend.Players);

            phone.Do("tap Delete profile");
            Assert.Contains("=== popup DeleteProfilePopup", phone.Screen);
            phone.Do("tap Yes");

            // After Yes, the badge shows 0 and the app opens the introduction. The backend no
            // longer holds the player, and both stored credentials and the current player are
            // cleared.
            Assert.Contains("(badge) 0", phone.Screen);
            Assert.Contains("pages: NavigationPage[IntroductionPage]", phone.Screen);
            Assert.DoesNotContain(player, phone.Backend.Players);
            Assert.Null(await App.ContainerProvider.Resolve<ISecureStorageService>().GetCredentialsAsync());
            Assert.Null(App.CurrentPlayer);
        }

        [Fact]
        public async Task DutchChangesTheLabelsTellsTheBackendAndStaysAfterRestart()
        {
            var (phone, player) = await OnSettingsAsync("anna");
            await using var _ = phone;

            // Choosing Dutch relabels tabs, menu items and buttons at once and stores nl as the
            // player's language on the backend.
            phone.Do("tap Language", "tap Nederlands");

            Assert.Contains("tab [Spellen]", phone.Screen);
            Assert.Contains("label \"Profiel\"", phone.Screen);
            Assert.Contains("label \"Nederlands\"", phone.Screen);
            Assert.Contains("button [Uitloggen]", phone.Screen);
            Assert.Equal("nl", player.Language);

            // After a restart the app comes up in Dutch again; WaitFor waits until any tab is
            // printed, since the main page may still be arriving.
            phone.Restart();
            Assert.Contains("tab [Instellingen]", phone.WaitFor("tab ["));
            Assert.Equal("nl", player.Language);
        }

        [Fact]
        public async Task ContactLinksGoToTheLauncherAndTheLogoShowsTheBackend()
        {
            var (phone, _) = await OnSettingsAsync("anna");
            await using var _ = phone;

            phone.Do("tap Feedback");
            // Each contact link is handed to the launcher, which the screen prints as a Launcher
            // line with the link.
            Assert.Contains("Launcher: mailto:support@company.example", phone.Do("tap support@company.example"));
            Assert.Contains("Launcher: https://www.company.example/frequently-asked-questions/", phone.Do("tap frequently-asked"));
            // The backend address label is absent until the logo is tapped, and then it shows the
            // local backend address.
            Assert.DoesNotContain("backendUrlLabel", phone.Screen);

            Assert.Contains("label #backendUrlLabel \"http://localhost:", phone.Do("tap icon_fittobid.png"));
        }

        [Fact]
        public async Task TermsAndGuruDocumentsShowInThePdfViewer()
        {
            // This test builds its phone itself because it begins before login, on the
            // registration page.
            await using var phone = await PhoneRun.StartAsync();
            var player = phone.SignUp("anna");
            phone.Backend.GrantDays(player.Id, 30);

            Assert.Contains("label \"PDF: Terms-Conditions.pdf\"", phone.Do("tap Register", "tap Terms of use and privacy"));

            phone.Do("back", "back");
            phone.LogIn(player);
            phone.WaitFor("tab [Settings]");
            phone.Do("tap New board", "tap Random boards");
            // TapNth counts from zero, so 1 is the second info icon, the one for the Starter
            // level.
            phone.TapNth("icon_info.png", 1);

            Assert.Contains("GuruExplanationPage \"Starter\"", phone.Screen);
            Assert.Contains("label \"PDF: Guru_cc_starter_corr_uk.pdf\"", phone.Screen);
        }

        [Fact]
        public async Task MailboxPagesRefreshesAndFilters()
        {
            var (phone, player) = await OnSettingsAsync("anna", (p, player) =>
            {
                // Twelve letters numbered 0 to 11. Every third one (0, 3, 6, 9) has content type 2
                // and the rest type 1, and only Letter 3 is read. Letter i is dated i minutes ago,
                // and Letter 9 a further 30 days back, so newest first the order is 0 to 8, 10,
                // 11, then 9.
                for (var i = 0; i < 12; i++)
                    p.Backend.Documents.Add(Letter(p.Backend, player, "Letter " + i, i % 3 == 0 ? 2 : 1, i == 3, -i - (i == 9 ? 30 * 24 * 60 : 0)));
            });
            await using var _ = phone;

            phone.Do("tap Mailbox");
            // The first load ends at Letter 10; bringing the last cell into view loads further and
            // brings in Letter 9.
            Assert.Contains("label \"Letter 10\"", phone.Screen);
            Assert.DoesNotContain("Letter 11", phone.Screen);
            Assert.Contains("label \"Letter 9\"", OnMailboxList(phone, list => list.SendCellAppearing(((ITemplatedItemsView<Cell>)list).TemplatedItems.Last())));

            phone.Backend.Documents.Add(Letter(phone.Backend, player, "Late letter", 1, false, 1));
            // A pull reloads from the start: the new letter, dated a minute ahead, comes first,
            // and Letter 9 is no longer loaded.
            Assert.Contains("label \"Late letter\"", OnMailboxList(phone, list => list.BeginRefresh()));
            Assert.DoesNotContain("Letter 9", phone.Screen);

            // Period, unread-only and Lessons together leave Letter 0 and Letter 6 of the type-2
            // letters: Letter 3 is read, and Letter 9 is dropped as well.
            phone.Do("tap tune", "tap Within a period", "tap Unread only", "type All types Lessons", "tap OK");
            Assert.Equal(new[] { "Letter 0", "Letter 6" }, ViewModel<MailboxPageViewModel>().Documents.Select(d => d.Title));
            // Reopening the filter shows the Lessons choice kept.
            Assert.Contains("picker (): \"Lessons\"", phone.Do("tap tune"));
        }

        [Fact]
        public async Task OpenedDocumentIsDownloadedShownAndMarkedReadAndForwards()
        {
            var (phone, player) = await OnSettingsAsync("anna");
            await using var _ = phone;

            // Opening the welcome document saves its PDF in the cache directory and marks it read
            // on the backend.
            phone.Do("tap Mailbox", "tap Welcome to the app");

            Assert.Contains("label \"PDF: welcome.pdf\"", phone.Screen);
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, "welcome.pdf")));
            var welcome = phone.Backend.Documents.Single(d => d.Title == "Welcome to the app");
            Assert.True(welcome.Read);

            // Forwarding mails the document to the player's own address, and the backend records
            // exactly that one mail.
            phone.Do("back", "tap forward_to_inbox");
            Assert.Contains("== alert: Success", phone.Screen);
            phone.Do("answer OK");
            Assert.Equal(new[] { (player.Email, welcome.Id) }, phone.Backend.SentMails.Select(m => (m.To, m.DocumentId)));

            // Without the backend, forwarding, a pull and the last cell coming into view leave the list usable.
            await phone.StopBackendAsync();
            // None of the three actions may print an error line, and afterwards neither busy flag
            // may stay set, so the list still accepts gestures.
            Assert.DoesNotContain("error:", phone.Do("tap forward_to_inbox"));
            Assert.DoesNotContain("error:", OnMailboxList(phone, list => list.BeginRefresh()));
            Assert.DoesNotContain("error:", OnMailboxList(phone, list => list.SendCellAppearing(((ITemplatedItemsView<Cell>)list).TemplatedItems.Last())));
            var mailbox = ViewModel<MailboxPageViewModel>();
            Assert.False(mailbox.IsBusy || mailbox.IsRefreshing);
        }

        /// <summary>
        /// A backend document for the player. minutes shifts its creation time from now, with
        /// negative values going into the past, and the file name is the title with spaces as
        /// hyphens, e.g. Letter 3 becomes Letter-3.pdf.
        /// </summary>
        static ServerState.PlayerDocument Letter(ServerState backend, Player player, string title, int contentTypeId, bool read, int minutes) => new ServerState.PlayerDocument
        {
            Id = backend.NextId(),
            PlayerId = player.Id,
            ContentTypeId = contentTypeId,
            Title = title,
            Folder = "player-" + player.Id,
            FileName = title.Replace(' ', '-') + ".pdf",
            Created = DateTimeOffset.UtcNow.AddMinutes(minutes),
            Read = read,
        };

        /// <summary>Does to the mailbox's list what the phone's own list would (a cell coming into view, a pull).</summary>
        static string OnMailboxList(PhoneRun phone, Action<ListView> gesture)
        {
            // The gesture runs on the UI thread against the list named documents_list_view on the
            // top page, and the screen is printed afterwards so any reload is seen.
            UiThread.Current.Invoke(() => gesture((ListView)Screen.Current(Screen.TopPage()).FindByName("documents_list_view")));
            return phone.Do("screen");
        }

        [Fact]
        public async Task LogoutClearsCredentialsAndOpensIntroduction()
        {
            var (phone, _) = await OnSettingsAsync("anna");
            await using var _ = phone;

            // Logging out clears stored credentials and the current player, and back then stays on
            // the introduction page.
            phone.Do("tap Log out");

            Assert.Contains("pages: NavigationPage[IntroductionPage]", phone.Screen);
            Assert.Null(await App.ContainerProvider.Resolve<ISecureStorageService>().GetCredentialsAsync());
            Assert.Null(App.CurrentPlayer);
            Assert.Contains("IntroductionPage", phone.Do("back"));
        }
    }
}
