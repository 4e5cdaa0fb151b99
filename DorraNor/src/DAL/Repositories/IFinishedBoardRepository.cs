/*
 * Declares asynchronous storage operations for Entities.Board records keyed by int ids. It covers
 * single and batch reads, counting, adding, updating, bulk deletion, hide and show flags, notes,
 * read state, and paged queries that return a FinishedBoardsChunk. The paged queries share one
 * shape: nullable from and to dates, skip and take paging, an includeHidden flag that defaults to
 * false, and a BoardsOrder that defaults to UnreadFirst. The search variants add one leading
 * filter argument, either a string pattern or an int array of board ids.
 */
using DorraNor.DAL.Entities;
using DorraNor.Models.BoardModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraNor.DAL.Repositories
{
    public interface IFinishedBoardRepository
    {
        Task<Entities.Board> GetAsync(int id);

        /// <summary>
        /// Batch overload of GetAsync that takes an array of ids and returns an array of entities
        /// rather than one.
        /// </summary>
        Task<Entities.Board[]> GetAsync(int[] ids);

        Task<int> CountAsync();

        Task AddAsync(Entities.Board entity);

        Task AddRangeAsync(IEnumerable<Entities.Board> entities);

        Task<int> DeleteAll();

        Task UpdateRangeAsync(IEnumerable<Entities.Board> entities);

        Task HideBoardAsync(int id);

        /// <returns>Returns the number of rows that were affected. </returns>
        Task<int> HideBoards(int[] ids);

        /// <returns>Returns the number of rows that were affected. </returns>
        Task<int> HideAllBoards();

        /// <returns>Returns the number of rows that were affected. </returns>
        Task<int> ShowAllBoards();

        Task UnHideBoard(int id);

        Task HideBoardsByPartner(int partnerPlayerId);

        Task<bool> IsHiddenAsync(int compactBoardId);

        Task UpdateNotes(int boardId, string notes);

        /// <summary>
        /// The caller supplies hasUnreadMessages as an argument, so it is not worked out from the
        /// board id alone.
        /// </summary>
        Task ObserveBoard(int boardId, bool hasUnreadMessages);

        /// <summary>
        /// Here includeHidden has no default, unlike in the paged queries, so every caller must
        /// pass it explicitly.
        /// </summary>
        Task<int> GetUnreadBoardsCount(bool includeHidden);

        Task<bool> HasUnreadMessageAsync(bool includeHidden);

        /// <summary>
        /// Skip and take select a window in the chosen order, so skip 20 with take 10 asks for
        /// entries 21 to 30. Both date bounds are nullable DateTime values.
        /// </summary>
        Task<FinishedBoardsChunk> GetAsync(
            DateTime? fromDate, 
            DateTime? toDate, 
            int skip, 
            int take,
            bool includeHidden = false,
            BoardsOrder order = BoardsOrder.UnreadFirst);

        /// <summary>
        /// The board number is passed as a string. The remaining parameters and their defaults
        /// match the date-range paged GetAsync.
        /// </summary>
        Task<FinishedBoardsChunk> GetBoardsByBoardNumber(string searchBoardNumber, DateTime? fromDate, DateTime? toDate, int skip, int take, bool includeHidden = false, BoardsOrder order = BoardsOrder.UnreadFirst);

        /// <summary>
        /// Takes a set of board ids, such as the int array returned by
        /// IBid72Service.GetFinishedBoardIdsByChat, and pages through them under the same date and
        /// order rules.
        /// </summary>
        Task<FinishedBoardsChunk> GetBoardsByIdsAsync(int[] boardIds, DateTime? fromDate, DateTime? toDate, int skip, int take, bool includeHidden = false, BoardsOrder order = BoardsOrder.UnreadFirst);

        Task<FinishedBoardsChunk> GetBoardsByPartnerAsync(string searchPartnerName, DateTime? fromDate, DateTime? toDate, int skip, int take, bool includeHidden = false, BoardsOrder order = BoardsOrder.UnreadFirst);

        Task<FinishedBoardsChunk> GetBoardsByNotesAsync(string searchPattern, DateTime? fromDate, DateTime? toDate, int skip, int take, bool includeHidden = false, BoardsOrder order = BoardsOrder.UnreadFirst);
    }
}
