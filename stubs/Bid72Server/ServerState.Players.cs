// Part of the backend stand-in: the players' state beyond their account (subscription days, bid
// points, push devices, installs, store records), the guru players from seed.json, the version
// verdict, and the two test hooks that grant days and bid points.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Belnolin.Core.Shared.ApiRequests;
using Belnolin.Core.Shared.ApiResponses;
using Belnolin.Core.Shared.ApiResponses.Dto;
using Belnolin.Core.Shared.Enum;

namespace Bid72Server
{
    public partial class ServerState
    {
        /// <summary>What api/version tells every app; set by --version-action or by a test.</summary>
        public VersionAction VersionAction { get; set; } = VersionAction.Ok;

        /// <summary>Purchase attempts the apps recorded (api/Purchase/Raw); they grant nothing.</summary>
        public List<RawPurchaseModel> RawPurchases { get; } = new List<RawPurchaseModel>();

        List<ClubDto> _clubs;

        public List<ClubDto> Clubs => _clubs ??= SeedList<ClubDto>("clubs");

        /// <summary>Adds the guru players of seed.json; they cannot log in.</summary>
        void AddSeedPlayers()
        {
            foreach (var guru in SeedList<Player>("gurus"))
            {
                guru.Password = Guid.NewGuid().ToString();
                Players.Add(guru);
            }
        }

        /// <summary>Test hook: adds subscription days to the player (from today when none are left).</summary>
        public void GrantDays(int playerId, int days)
        {
            lock (this)
            {
                var player = FindPlayer(playerId) ?? throw new ArgumentException("No player " + playerId);
                var from = player.LicenseExpires > DateTime.UtcNow ? player.LicenseExpires.Value : DateTime.UtcNow;
                player.LicenseExpires = from.AddDays(days);
            }
        }

        /// <summary>Test hook: adds bid points to the player.</summary>
        public void GrantBidPoints(int playerId, int points)
        {
            lock (this)
            {
                var player = FindPlayer(playerId) ?? throw new ArgumentException("No player " + playerId);
                player.BidPoints += points;
            }
        }

        public List<T> SeedList<T>(string name) =>
            Seed[name]?.Deserialize<List<T>>(JsonSerializerOptions.Web) ?? new List<T>();
    }

    public partial class Player
    {
        /// <summary>Invited by another player (api/players/invite); has no password yet.</summary>
        public bool Invited { get; set; }

        public List<PushDevice> PushDevices { get; } = new List<PushDevice>();

        /// <summary>App installs linked to the player (api/version/UpdateVersion).</summary>
        public HashSet<Guid> InstallIds { get; } = new HashSet<Guid>();

        public int DaysLeft => LicenseExpires > DateTime.UtcNow ? (int)Math.Ceiling((LicenseExpires.Value - DateTime.UtcNow).TotalDays) : 0;

        public bool IsGuru => GuruLevel != DifficultyLevel.None;
    }

    /// <summary>Body of api/push/subscribe and unsubscribe (Xamarin_Support's PushDevice).</summary>
    public record PushDevice(string PushToken, int Platform, Guid InstallId);
}
