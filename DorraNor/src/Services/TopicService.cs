using System.Linq;
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiRequests;
using Belnolin.Core.Shared.ApiResponses.Topics;
using DorraNor.Interfaces;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Models;

namespace DorraNor.Services
{
    /// <summary>
    /// Topic catalogue, the player's bought topics, buying topics and bundles with bid points, and
    /// switching bought topics on or off. Every call is one backend request under "api/topics".
    /// </summary>
    public class TopicService : ITopicService
    {
        private readonly IHttpService _httpService;

        public TopicService(IHttpService httpService)
        {
            _httpService = httpService;
        }

        public Task<TopicResponse> GetTopicsAsync()
        {
            return _httpService.GetAsync<TopicResponse>("api/topics");
        }

        public Task<Topic> GetTopicAsync(int topicId)
        {
            return _httpService.GetAsync<Topic>($"api/topics/{topicId}");
        }

        public Task<PurchasedTopicsResponse> GetPurchasedTopicsAsync()
        {
            return _httpService.GetAsync<PurchasedTopicsResponse>("api/topics/purchased");
        }

        /// <summary>
        /// The backend charges the topic's price in bid points. Result is false when it refuses,
        /// for example when the player has too few points.
        /// </summary>
        public Task<WebcallResultModel> PurchaseTopicAsync(int topicId)
        {
            var model = new PurchaseTopicModel(topicId);
            return _httpService.PostAsync<WebcallResultModel>("api/topics/purchase", model);
        }

        public Task<WebcallResultModel> PurchaseBundleAsync(int bundleId)
        {
            var model = new PurchaseBundleModel(bundleId);
            return _httpService.PostAsync<WebcallResultModel>("api/topics/purchase-bundle", model);
        }

        /// <summary>
        /// Stores isEnabled as the player's availability for the topic, whatever it was before.
        /// </summary>
        public Task TogglePlayerTopicAvailabilityAsync(int topicId, bool isEnabled)
        {
            var model = new TogglePlayerTopicAvailabilityModel
            {
                TopicId = topicId,
                IsEnabled = isEnabled
            };
            return _httpService.PostAsync("api/topics/toggle-availability", model);
        }

        /// <summary>
        /// Answered from the player's bought topics, so it needs no route of its own.
        /// </summary>
        public async Task<bool> IsPurchasedAsync(int topicId)
        {
            var response = await GetPurchasedTopicsAsync();
            return response?.PurchasedTopics?.Any(topic => topic != null && topic.TopicId == topicId) ?? false;
        }
    }
}
