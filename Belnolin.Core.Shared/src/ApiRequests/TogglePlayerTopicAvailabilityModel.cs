/*
 * Request turning one topic on or off for the player.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class TogglePlayerTopicAvailabilityModel
    {
        public int TopicId { get; set; }
        public bool IsEnabled { get; set; }
    }
}
