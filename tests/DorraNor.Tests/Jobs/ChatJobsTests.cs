using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Bid72Server;
using DorraNor.Models;
using Microsoft.AspNetCore.SignalR.Client;
using Xunit;
using Xunit.Abstractions;

namespace DorraNor.Tests.Jobs
{
    /// <summary>
    /// D8 chat on a board and D9 live updates: the app on the phone is one player; the partner acts
    /// over HTTP and over a second connection to the hub with the partner's token.
    /// </summary>
    public class ChatJobsTests
    {
        readonly ITestOutputHelper _out;

        public ChatJobsTests(ITestOutputHelper output)
        {
            _out = output;
        }

        [Fact]
        public async Task ChatOpensFromTheBoardReadsSendsAndTellsThePartner()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            var bert = phone.SignUp("bert");
            await using var partner = await Partner.ConnectAsync(bert);
            var boardId = await PhoneRun.CreateBoardAsync(partner.Http, anna);
            await partner.PostAsync($"api/board/{boardId}/chat/send", new { Text = "Hi anna" });

            phone.LogIn(anna);
            phone.Do("tap My turn");
            phone.Do("tap bert");
            phone.WaitFor("icon_chat");
            var chat = phone.Do("tap icon_chat");
            Show(chat);

            Assert.Contains("title: Board 1 - bert", chat);
            Assert.Contains("\"Hi anna\"", chat);
            lock (phone.Backend)
                Assert.NotNull(phone.Backend.Boards.Single(b => b.Id == boardId).Chat.Single().ReadOnUtc);

            phone.Do("type MessageEditor Hello bert");
            chat = phone.Do("tap Send");
            Show(chat);
            Assert.Contains("\"Hello bert\"", chat);
            lock (phone.Backend)
                Assert.Contains(phone.Backend.Boards.Single(b => b.Id == boardId).Chat, m => m.SenderId == anna.Id && m.Text == "Hello bert");
            var told = await partner.NextMessageAsync();
            Assert.Equal(1, told.GetProperty("webSocketMessageType").GetInt32());
            Assert.Equal(boardId.ToString(), told.GetProperty("boardId").GetString());

            // The board page gets its board back with the chat now active.
            var board = phone.Do("back");
            Show(board);
            Assert.Contains("--- BoardPage", board);
            Assert.Contains("icon_chat_available.png", board);

            // A message that cannot reach the backend stays in the box, ready to be sent again.
            phone.Do("tap icon_chat");
            await phone.StopBackendAsync();
            chat = phone.Do("type MessageEditor Still there?", "tap Send");
            Show(chat);
            Assert.DoesNotContain("error:", chat);
            Assert.Contains("button [Send]", chat);
        }

        [Fact]
        public async Task PartnersCallAndChatArriveOverTheHub()
        {
            await using var phone = await PhoneRun.StartAsync();
            var anna = phone.SignUp("anna");
            var bert = phone.SignUp("bert");
            await using var partner = await Partner.ConnectAsync(bert);
            // anna makes the board, so she sits West and bert (East) calls first on deal 1.
            using var annaOverHttp = await PhoneRun.LogInOverHttpAsync(anna);
            var boardId = await PhoneRun.CreateBoardAsync(annaOverHttp, bert);

            phone.LogIn(anna);
            phone.Do("tap Partner's turn");
            phone.Do("tap bert");
            phone.WaitFor("icon_chat");

            await PhoneRun.CallAsync(partner.Http, boardId, "1C");
            await partner.TellAsync(anna, WebSocketMessageType.Bid, boardId);
            var board = phone.WaitFor("\"1♣\"");
            Show(board);
            Assert.Contains("label \"1♣\"", board);

            phone.Do("tap icon_chat");
            await partner.PostAsync($"api/board/{boardId}/chat/send", new { Text = "Your turn" });
            await partner.TellAsync(anna, WebSocketMessageType.Chat, boardId);
            var chat = phone.WaitFor("\"Your turn\"");
            Show(chat);
            Assert.Contains("label \"Your turn\"", chat);

            // The list behind refreshed as well: the board left "Partner's turn" for "My turn".
            phone.Do("back");
            var list = phone.Do("back");
            Show(list);
            Assert.Contains("--- BoardsPage", list);
            Assert.DoesNotContain("item 0:", list);
            Assert.Matches("\"My turn\"\\s+label \"1\"", list);
        }


        void Show(string screen) => _out.WriteLine(screen);

        /// <summary>The other player: logged in over HTTP and connected to the hub with that token.</summary>
        sealed class Partner : IAsyncDisposable
        {
            readonly HubConnection _hub;
            readonly BlockingCollection<JsonElement> _received = new BlockingCollection<JsonElement>();

            public HttpClient Http { get; }

            Partner(HttpClient http)
            {
                Http = http;
                _hub = new HubConnectionBuilder()
                    .WithUrl(new Uri(http.BaseAddress, "hubs/chat"), options => options.AccessTokenProvider = () => Task.FromResult(http.DefaultRequestHeaders.Authorization.Parameter))
                    .Build();
                _hub.On<JsonElement>("ReceiveMessage", message => _received.Add(message));
            }

            public static async Task<Partner> ConnectAsync(Player player)
            {
                var partner = new Partner(await PhoneRun.LogInOverHttpAsync(player));
                await partner._hub.StartAsync();
                return partner;
            }

            public async Task PostAsync(string route, object body) =>
                (await Http.PostAsJsonAsync(route, body)).EnsureSuccessStatusCode();

            /// <summary>Sends what the app sends after a call or a chat message.</summary>
            public Task TellAsync(Player other, WebSocketMessageType type, int boardId) =>
                _hub.InvokeAsync("SendMessage", new ChatMessage { WebSocketMessageType = type, BoardId = boardId.ToString() }, other.Id);

            /// <summary>The next live update as it came over the wire.</summary>
            public Task<JsonElement> NextMessageAsync() =>
                Task.Run(() => _received.TryTake(out var message, TimeSpan.FromSeconds(10)) ? message : throw new TimeoutException("no live update arrived"));

            public async ValueTask DisposeAsync()
            {
                await _hub.DisposeAsync();
                Http.Dispose();
            }
        }
    }
}
