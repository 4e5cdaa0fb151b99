/*
 * Builds display strings for a starter-level topic's bidding accuracy.
 */
namespace DorraNor.Models.Statistic
{
    public class StarterLevelTopicStatistic
    {
        public string NumberOfBoardsBidCorrectly { get; }
        public string TopicTitle { get; }
        public string Average { get; }
        public double PlayedBoardsCount { get; }


        public StarterLevelTopicStatistic(string topicTitle, double playedBoardsCount, double correctBiddingsCount)
        {
            TopicTitle = topicTitle;
            // With 3 and 4 this reads "3 out of 4".
            NumberOfBoardsBidCorrectly = $"{correctBiddingsCount} out of {playedBoardsCount}";
            // Zero played boards gives 0 rather than dividing by zero.
            var topicAverage = playedBoardsCount.Equals(0) ? 0 : (correctBiddingsCount / playedBoardsCount) * 100;
            // 2 of 3 gives 66.67, rounded and shown as "67%".
            Average = $"{topicAverage:##0}%";
            PlayedBoardsCount = playedBoardsCount;
        }

        /// <summary>
        /// Only a blank TopicTitle can make this false.
        /// </summary>
        public bool IsAvailable => !string.IsNullOrWhiteSpace(NumberOfBoardsBidCorrectly) && !string.IsNullOrWhiteSpace(TopicTitle) && !string.IsNullOrWhiteSpace(Average);
    }
}
