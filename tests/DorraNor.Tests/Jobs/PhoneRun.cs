using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Bid72Server;
using DorraNor.Helpers;
using Microsoft.AspNetCore.Builder;
using Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorraNor.Tests.Jobs
{
    /// <summary>
    /// The app on the phone stand-in, with a fresh data folder, against an in-process backend
    /// stand-in that the environment setting points at by the host name localhost, as the README's
    /// start does. Commands are those of the phone's stdin.
    /// </summary>
    public sealed class PhoneRun : IAsyncDisposable
    {
        readonly WebApplication _server;
        UiThread _ui;

        public ServerState Backend { get; }

        public string Screen { get; private set; }

        PhoneRun(WebApplication server, ServerState backend)
        {
            _server = server;
            Backend = backend;
        }

        public static async Task<PhoneRun> StartAsync()
        {
            var backend = new ServerState();
            var run = new PhoneRun(await BackendServer.StartAsync(backend), backend);
            run.NewDevice();
            return run;
        }

        /// <summary>A new data folder pointed at the backend, then the app started on it.</summary>
        public void NewDevice()
        {
            var folder = Path.Combine(Path.GetTempPath(), "dorranor-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DORRANOR_DATA", folder);
            Xamarin.Essentials.Preferences.Set(Constants.Preferences.SelectedEnvironmentKey, _server.Urls.First().Replace("127.0.0.1", "localhost") + "/");
            Restart();
        }

        /// <summary>Starts the app again on the same device, as after closing it.</summary>
        public void Restart()
        {
            _ui = Program.Start();
            Screen = Program.Run(_ui, "screen");
        }

        /// <summary>Runs the typed commands in order; Screen is what the last one printed.</summary>
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
                Screen = Program.Run(_ui, command);
            return Screen;
        }

        /// <summary>Shows the screen again until it holds the text (work may still arrive), at most 30 s.</summary>
        public string WaitFor(string text) => WaitFor(screen => screen.Contains(text));

        /// <summary>Shows the screen again until it is as wanted, at most 30 s.</summary>
        public string WaitFor(Func<string, bool> shown)
        {
            for (var i = 0; i < 60 && !shown(Screen); i++)
                Do("wait 0.5");
            return Screen;
        }

        /// <summary>Taps the n-th of the equal images on the screen that the text names, as "tap" does the first.</summary>
        public string TapNth(string text, int n)
        {
            _ui.Invoke(() => Phone.Screen.TouchLayer().Where(i => i.Kind == "image" && i.Texts.Any(t => t != null && t.Contains(text))).ElementAt(n).Tap());
            return Do("screen");
        }

        /// <summary>A player the backend knows, with the password "secret1".</summary>
        public Player SignUp(string nickName)
        {
            var player = new Player { Id = Backend.NextId(), FirstName = nickName, LastName = "Tester", NickName = nickName, Email = nickName + "@example.org", Password = "secret1" };
            lock (Backend)
                Backend.Players.Add(player);
            return player;
        }

        /// <summary>From IntroductionPage through LoginPage; ends on MainPage.</summary>
        public string LogIn(Player player)
        {
            Do("tap Log in", "type Email " + player.NickName, "type Password " + player.Password, "tap Sign in");
            return WaitFor("pages: MainPage{");
        }

        /// <summary>An HTTP client on the backend that carries the player's login token, as on the player's own phone.</summary>
        public static async Task<HttpClient> LogInOverHttpAsync(Player player)
        {
            var http = new HttpClient { BaseAddress = new Uri(Xamarin.Essentials.Preferences.Get(Constants.Preferences.SelectedEnvironmentKey, "")) };
            var login = await (await http.PostAsJsonAsync("api/account/login", new { Login = player.NickName, player.Password })).Content.ReadFromJsonAsync<JsonElement>();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.GetProperty("token").GetString());
            return http;
        }

        /// <summary>A board of the player behind the client (West) with the other player (East); its id.</summary>
        public static async Task<int> CreateBoardAsync(HttpClient asPlayer, Player other)
        {
            var created = await (await asPlayer.PostAsJsonAsync("api/board-creator/create", new { PartnerId = other.Id })).Content.ReadFromJsonAsync<JsonElement>();
            return created.GetProperty("newBoard").GetProperty("id").GetInt32();
        }

        /// <summary>
        /// A call as the bidding box sends it: "1H", "2NT", "Pass", "X", "XX"; the backend refuses
        /// (and ignores) it when it is not the player's turn.
        /// </summary>
        public static async Task CallAsync(HttpClient asPlayer, int boardId, string call)
        {
            var other = call == "Pass" || call.StartsWith("X");
            var body = new { CardValue = other ? "" : call.Substring(0, 1), CardSuit = other ? "" : call.Substring(1), Action = other ? call : "" };
            (await asPlayer.PostAsJsonAsync($"api/boards/active/{boardId}/place-call", body)).EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Stops the backend at once, without waiting for the app's hub connection to close: to the
        /// app on the phone, the network is down from now on.
        /// </summary>
        public async Task StopBackendAsync()
        {
            using var now = new CancellationTokenSource();
            now.Cancel();
            await _server.StopAsync(now.Token);
        }

        public async ValueTask DisposeAsync()
        {
            await StopBackendAsync();
            await _server.DisposeAsync();
        }
    }
}
