/*
 * Declares asynchronous topic operations: listing topics, fetching one by id, listing purchases,
 * buying a topic or a bundle with a WebcallResultModel result, toggling a topic on or off, and a
 * bool purchase check.
 */
using Belnolin.Core.Shared.ApiResponses.Topics;
using System.Threading.Tasks;
using Xamarin_Support.Models;

namespace DorraNor.Interfaces
{
    public interface ITopicService
    {
        Task<TopicResponse> GetTopicsAsync();

        Task<Topic> GetTopicAsync(int topicId);

        Task<PurchasedTopicsResponse> GetPurchasedTopicsAsync();

        Task<WebcallResultModel> PurchaseTopicAsync(int topicId);

        Task<WebcallResultModel> PurchaseBundleAsync(int bundleId);

        Task TogglePlayerTopicAvailabilityAsync(int topicId, bool isEnabled);

        Task<bool> IsPurchasedAsync(int topicId);
    }
}
