/*
 * Statistics for a non-starter topic: its title, boards played, a double average rating and a
 * total reward.
 */
namespace Belnolin.Core.Shared.ApiResponses.Topics
{
    public class NonStarterTopicPlayerStatisticsResponse
    {
        public string TopicTitle { get; set; }
        public int PlayedTopicBoards { get; set; }
        public double AverageRating { get; set; }
        public int PlayerTotalReward { get; set; }
    }
}
