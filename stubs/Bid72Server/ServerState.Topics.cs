// Part of the backend stand-in: the topic catalogue (levels, bundles, topics with their price in
// bid points) and the magazine contests from seed.json, the topics each player bought, and the
// contest rounds bought with a partner.
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.ApiResponses.Topics;
using Belnolin.Core.Shared.Enum;

namespace Bid72Server
{
    public partial class ServerState
    {
        public record SeedLevel(int Id, string Title, DifficultyLevel Difficulty, int SortOrder);

        public record SeedBundle(int Id, string Title, int LevelId, int SortOrder);

        public record SeedTopic(int Id, string Title, int Price, int SortOrder, int? LevelId, int? BundleId);

        /// <summary>The board numbers of a contest round: FirstBoard and the numboards after it.</summary>
        public record SeedContestBoards(int EventRoundId, long FirstBoard);

        /// <summary>A contest round a player bought for playing with a partner; Dealt once its boards were handed out.</summary>
        public class ContestPurchase
        {
            public int EventRoundId { get; set; }
            public int PlayerId { get; set; }
            public int PartnerId { get; set; }
            public long FirstBoard { get; set; }
            public long LastBoard { get; set; }
            public bool Dealt { get; set; }
        }

        List<SeedLevel> _levels;
        List<SeedBundle> _bundles;
        List<SeedTopic> _topics;

        public List<SeedLevel> Levels => _levels ??= SeedList<SeedLevel>("levels");

        public List<SeedBundle> Bundles => _bundles ??= SeedList<SeedBundle>("bundles");

        public List<SeedTopic> Topics => _topics ??= SeedList<SeedTopic>("topics");

        public List<ContestPurchase> ContestPurchases { get; } = new List<ContestPurchase>();

        /// <summary>The topic as the app reads it, with its level, or its bundle and the bundle's level.</summary>
        public Topic TopicOf(SeedTopic topic)
        {
            var level = Levels.FirstOrDefault(l => l.Id == topic.LevelId);
            var bundle = Bundles.FirstOrDefault(b => b.Id == topic.BundleId);
            var bundleLevel = bundle == null ? null : Levels.FirstOrDefault(l => l.Id == bundle.LevelId);
            return new Topic
            {
                TopicId = topic.Id,
                TopicTitle = topic.Title,
                TopicPrice = topic.Price,
                TopicSortOrder = topic.SortOrder,
                TopicLevelId = level?.Id,
                TopicLevelTitle = level?.Title,
                TopicLevelSortOrder = level?.SortOrder ?? 0,
                TopicLevelDifficulty = level?.Difficulty,
                BundleId = bundle?.Id,
                BundleTitle = bundle?.Title,
                TopicBundleSortOrder = bundle?.SortOrder ?? 0,
                BundleLevelId = bundleLevel?.Id,
                BundleLevelTitle = bundleLevel?.Title,
                BundleLevelSortOrder = bundleLevel?.SortOrder ?? 0,
                BundleLevelDifficulty = bundleLevel?.Difficulty,
            };
        }
    }

    public partial class Player
    {
        /// <summary>Bought topics: topic id -> whether the player has it switched on for new boards.</summary>
        public Dictionary<int, bool> Topics { get; } = new Dictionary<int, bool>();
    }
}
