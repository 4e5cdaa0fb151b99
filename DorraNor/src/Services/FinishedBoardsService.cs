using System;
using System.Threading.Tasks;
using DorraNor.DAL.Repositories;
using DorraNor.Enums;
using DorraNor.Interfaces;
using DorraNor.Models.BoardModel;

namespace DorraNor.Services
{
    /// <summary>
    /// Searches the local cache of finished boards. The filter type picks the repository query the
    /// search text is matched with; an empty search lists every board. Chat text is searched on the
    /// backend, which gives board ids that are then read from the cache.
    /// </summary>
    public class FinishedBoardsService : IFinishedBoardsService
    {
        private readonly IFinishedBoardRepository _finishedBoardRepository;
        private readonly IBid72Service _bid72Service;

        public FinishedBoardsService(IFinishedBoardRepository finishedBoardRepository, IBid72Service bid72Service)
        {
            _finishedBoardRepository = finishedBoardRepository;
            _bid72Service = bid72Service;
        }

        public async Task<FinishedBoardsChunk> GetBoards(
            BoardFilterType filterType,
            string searchQuery,
            DateTime? from,
            DateTime? to,
            bool includeHidden,
            BoardsOrder order,
            int skip,
            int take)
        {
            // No search text means no search: dates, hidden and order still apply.
            if (string.IsNullOrWhiteSpace(searchQuery))
            {
                return await _finishedBoardRepository.GetAsync(from, to, skip, take, includeHidden, order);
            }

            var query = searchQuery.Trim();

            switch (filterType)
            {
                case BoardFilterType.Board:
                    return await _finishedBoardRepository.GetBoardsByBoardNumber(query, from, to, skip, take, includeHidden, order);

                case BoardFilterType.Partner:
                    return await _finishedBoardRepository.GetBoardsByPartnerAsync(query, from, to, skip, take, includeHidden, order);

                case BoardFilterType.Notes:
                    return await _finishedBoardRepository.GetBoardsByNotesAsync(query, from, to, skip, take, includeHidden, order);

                case BoardFilterType.ChatText:
                    // A null answer means no board matched.
                    var boardIds = await _bid72Service.GetFinishedBoardIdsByChat(query) ?? new int[0];
                    return await _finishedBoardRepository.GetBoardsByIdsAsync(boardIds, from, to, skip, take, includeHidden, order);

                default:
                    return await _finishedBoardRepository.GetAsync(from, to, skip, take, includeHidden, order);
            }
        }
    }
}
