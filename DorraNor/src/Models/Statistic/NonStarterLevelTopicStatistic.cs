/*
 * Immutable per-topic statistic for non-starter levels, set once in the constructor.
 */
namespace DorraNor.Models.Statistic
{
    public class NonStarterLevelTopicStatistic
    {
        public int NumberOfBoards { get; }
        public string TopicTitle { get; }
        public int TotalPoints { get; }
        public string AverageScore { get; }

        public NonStarterLevelTopicStatistic(string topicTitle, int playedTopicBoards, double averageRating, int playerTotalReward)
        {
            NumberOfBoards = playedTopicBoards;
            TopicTitle = topicTitle;
            TotalPoints = playerTotalReward;
            // Rounds to one decimal in the current culture, e.g. 3.46 gives "3.5".
            AverageScore = $"{averageRating:0.0}";
        }

        /// <summary>
        /// AverageScore is always filled, so availability depends only on TopicTitle being
        /// non-blank.
        /// </summary>
        public bool IsAvailable => !string.IsNullOrWhiteSpace(TopicTitle) && !string.IsNullOrWhiteSpace(AverageScore);
    }
}
