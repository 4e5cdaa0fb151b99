using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiResponses.Dto;
using DorraNor.Interfaces;
using DorraNor.Models;
using Xamarin_Support.Interfaces;

namespace DorraNor.Services
{
    /// <summary>
    /// Reads the full club list from the backend. Filtering happens in the caller.
    /// </summary>
    public class ClubsService : IClubsService
    {
        private readonly IHttpService _httpService;

        public ClubsService(IHttpService httpService)
        {
            _httpService = httpService;
        }

        public async Task<List<Club>> GetClubs()
        {
            var dtos = await _httpService.GetAsync<List<ClubDto>>("api/clubs");

            // A null response becomes an empty list, and null entries are dropped, so callers can
            // enumerate and read every club without a null check.
            if (dtos == null) return new List<Club>();

            return dtos.Where(dto => dto != null).Select(Club.FromDto).ToList();
        }
    }
}
