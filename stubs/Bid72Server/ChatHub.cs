// Stand-in backend: the live-update hub at /hubs/chat. A client sends SendMessage(message,
// partnerId); every connection of that partner gets ReceiveMessage(message).
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace Bid72Server
{
    /// <summary>
    /// A connection whose request gives no player is aborted; the others join their player's group,
    /// which SendMessage addresses by partner id.
    /// </summary>
    public class ChatHub : Hub
    {
        readonly ServerState _state;

        public ChatHub(ServerState state)
        {
            _state = state;
        }

        public override async Task OnConnectedAsync()
        {
            var player = _state.PlayerOf(Context.GetHttpContext());
            if (player == null)
            {
                Context.Abort();
                return;
            }
            await Groups.AddToGroupAsync(Context.ConnectionId, PlayerGroup(player.Id));
            await base.OnConnectedAsync();
        }

        public Task SendMessage(object message, int partnerId) =>
            Clients.Group(PlayerGroup(partnerId)).SendAsync("ReceiveMessage", message);

        public static string PlayerGroup(int playerId) => "player-" + playerId;
    }
}
