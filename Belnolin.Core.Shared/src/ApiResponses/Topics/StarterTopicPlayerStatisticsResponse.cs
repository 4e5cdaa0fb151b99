/*
 * Statistics for a starter topic: its title, boards played and correct biddings. They are set
 * either through the three-argument constructor, or through the public setters after the
 * parameterless constructor, which leaves the title null and both counts zero.
 */
namespace Belnolin.Core.Shared.ApiResponses.Topics
{
    public class StarterTopicPlayerStatisticsResponse
    {
        public StarterTopicPlayerStatisticsResponse(string topicTitle, int playedBoardsCount, int correctBiddingsCount)
        {
            TopicTitle = topicTitle;
            PlayedBoardsCount = playedBoardsCount;
            CorrectBiddingsCount = correctBiddingsCount;
        }

        public StarterTopicPlayerStatisticsResponse()
        {
        }

        public string TopicTitle { get; set; }
        public int PlayedBoardsCount { get; set; }
        public int CorrectBiddingsCount { get; set; }
    }
}
