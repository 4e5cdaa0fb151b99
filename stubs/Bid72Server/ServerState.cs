// Stand-in backend: everything it knows, in memory, seeded from seed.json. Other files add their
// parts of the state (partial class).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Belnolin.Core.Shared.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using System.Text.Json.Nodes;
using Belnolin.Core.Shared.Enum;

namespace Bid72Server
{
    public partial class ServerState
    {
        int _lastId = 1000;

        /// <summary>Hub for telling players' apps what changed.</summary>
        public IHubContext<ChatHub> Hub { get; set; }

        public List<Player> Players { get; } = new List<Player>();

        public JsonObject Seed { get; }

        public ServerState()
        {
            Seed = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            AddSeedPlayers();
        }

        public int NextId() => Interlocked.Increment(ref _lastId);

        /// <summary>The player whose token the request carries, or null.</summary>
        public Player PlayerOf(HttpContext context)
        {
            var header = context.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ") ? header.Substring(7) : context.Request.Query["access_token"].ToString();
            lock (this)
                return string.IsNullOrEmpty(token) ? null : Players.FirstOrDefault(p => p.Tokens.Contains(token));
        }

        public Player FindPlayer(int id)
        {
            lock (this)
                return Players.FirstOrDefault(p => p.Id == id);
        }
    }

    /// <summary>A registered player with the account data only the server keeps.</summary>
    public partial class Player
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NickName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public bool Confirmed { get; set; } = true;
        public List<string> Tokens { get; } = new List<string>();
        public DateTime? LicenseExpires { get; set; }
        public int BidPoints { get; set; }
        public string Language { get; set; } = "en";
        public string ClubName { get; set; }
        public int? ClubId { get; set; }
        public DifficultyLevel GuruLevel { get; set; }
        public bool NewsLetterAccepted { get; set; }

    }
}
