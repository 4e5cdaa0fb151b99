/*
 * Fetches bids paired with pros by handing one GET request to the injected HTTP service and
 * returning its task typed as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Belnolin.Core.Shared.Models;

using DorraNor.Interfaces;

using Xamarin_Support.Interfaces;

namespace DorraNor.Services
{
    public class BoardService : IBoardService
    {
        private readonly IHttpService _httpService;

        public BoardService(IHttpService httpService)
        {
            _httpService = httpService;
        }

        public Task<List<BidWithPro>> GetBidWithPros()
        {
            // The task is returned unawaited, so any failure reaches the caller when it awaits.
            return _httpService.GetAsync<List<BidWithPro>>("api/boards/bidwithpro");
        }
    }
}
