/*
 * A topic catalog. TopicResponse turns the given sequence into a read-only array once, at
 * construction. Each Topic is flat: titles, ids, a price, four sort orders and two nullable
 * difficulties covering the topic, its bundle, the bundle level and the topic level. Only TopicId
 * is non-nullable among the ids.
 */
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.Enum;

namespace Belnolin.Core.Shared.ApiResponses.Topics
{
	
    public class TopicResponse
    {
        public TopicResponse(IEnumerable<Topic> topics)
        {
            Topics = topics.ToArray();
        }

        public Topic[] Topics { get; }
    }

    public class Topic
    {
        public string TopicTitle { get; set; }
        public string BundleTitle { get; set; }
        public string BundleLevelTitle { get; set; }
        public string TopicLevelTitle { get; set; }
        

        public int TopicId { get; set; }
        
        public int? BundleId { get; set; }
        public int? BundleLevelId { get; set; }
        public int? TopicLevelId { get; set; }
        
        public int TopicPrice { get; set; }
        public int TopicSortOrder { get; set; }
        public int TopicLevelSortOrder { get; set; }
        public int TopicBundleSortOrder { get; set; }

        public int BundleLevelSortOrder { get; set; }
        public DifficultyLevel? TopicLevelDifficulty { get; set; }

        public DifficultyLevel? BundleLevelDifficulty { get; set; }
    }
}
