using System.Collections.Generic;
using System.Threading.Tasks;
using Belnolin.Core.Shared.Models;
using DorraNor.Interfaces;
using Xamarin_Support.Interfaces;

namespace DorraNor.Services
{
    /// <summary>
    /// Reads the magazine contests on offer to the current player from the backend.
    /// </summary>
    public class MagazineContestService : IMagazineContestService
    {
        private readonly IHttpService _httpService;

        public MagazineContestService(IHttpService httpService)
        {
            _httpService = httpService;
        }

        public async Task<List<MagazineContest>> GetMagazineContest()
        {
            // Same "api/topics" family as the contest purchase routes in Bid72Service.
            var contests = await _httpService.GetAsync<List<MagazineContest>>("api/topics/magazinecontests");

            // A null response becomes an empty list, as the caller reads Count and groups the list.
            return contests ?? new List<MagazineContest>();
        }
    }
}
