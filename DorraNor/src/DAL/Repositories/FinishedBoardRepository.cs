/*
 * Reads and changes Board rows through Entity Framework Core. Every call opens a new context from
 * DbContextFactory and disposes it before returning, so no entity stays tracked between calls.
 * Each public method of the repository first waits on one SemaphoreSlim owned by the instance, so
 * calls on the same repository run one at a time. List queries build an IQueryable, either from
 * all boards, an id list or raw SQL with a LIKE parameter, and pass it to QueryEx.Filter. Filter
 * applies the hidden and date filters, counts the matches, then sorts and pages them into a
 * FinishedBoardsChunk. Update methods load tracked entities, change flags or notes, and save in
 * that same context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraNor.DAL.Entities;
using DorraNor.Models;
using Microsoft.EntityFrameworkCore;

namespace DorraNor.DAL.Repositories
{
    public class FinishedBoardRepository : IFinishedBoardRepository
    {
        /// <summary>
        /// The factory gives a fresh context per call. Entities returned by one method are
        /// therefore detached and can't be changed by a later save unless they are passed back in,
        /// as UpdateRangeAsync does.
        /// </summary>
        private readonly DbContextFactory _contextFactory;

        /// <summary>
        /// An initial count of 1 makes this an async lock. Each method releases it in finally, so a
        /// failing query doesn't leave later calls waiting forever.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim semaphoreSlim =
            new System.Threading.SemaphoreSlim(1);

        public FinishedBoardRepository(DbContextFactory contextFactory)
        {
            _contextFactory = contextFactory;
        }

        public async Task<int> CountAsync()
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // Counts every row, hidden boards included, whereas the Filter-based queries drop
                // hidden boards unless includeHidden is set.
                return await database.Boards.CountAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<Board> GetAsync(int boardId)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // Returns null when no board has this id.
                return await database.Boards.FirstOrDefaultAsync(item => item.BoardId == boardId);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<Board[]> GetAsync(int[] boardIds)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // Contains on the local array becomes an SQL IN list. Ids with no row are skipped,
                // so the result can be shorter than boardIds, and it has no set order.
                return await database.Boards.Where(item => boardIds.Contains(item.BoardId))
                    .ToArrayAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<FinishedBoardsChunk> GetAsync(
            DateTime? fromDate,
            DateTime? toDate,
            int skip,
            int take,
            bool includeHidden = false,
            Models.BoardModel.BoardsOrder order = Models.BoardModel.BoardsOrder.UnreadFirst)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // AsQueryable lets the DbSet go through the shared Filter extension, with no
                // search condition before it.
                return await database.Boards.AsQueryable().Filter(
                    fromDate,
                    toDate,
                    skip,
                    take,
                    includeHidden,
                    order);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<FinishedBoardsChunk> GetBoardsByBoardNumber(
            string searchBoardNumber,
            DateTime? fromDate,
            DateTime? toDate,
            int skip,
            int take,
            bool includeHidden = false,
            Models.BoardModel.BoardsOrder order = Models.BoardModel.BoardsOrder.UnreadFirst
        )
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // The search text is bound as parameter {0} rather than written into the SQL, and
                // the doubled braces turn into a literal {0} after interpolation. The table name
                // comes out as BoardTable. The trailing % makes this a prefix match, so "12" finds
                // both 12 and 120. Filter then composes its conditions on top of the raw query.
                return await database
                    .Boards.FromSqlRaw(
                        $"SELECT * FROM {nameof(Board)}Table "
                      + $"WHERE {nameof(Board.BoardNumber)} LIKE {{0}}",
                        searchBoardNumber + "%")
                    .Filter(fromDate, toDate, skip, take, includeHidden, order);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<FinishedBoardsChunk> GetBoardsByPartnerAsync(
            string searchPartnerName,
            DateTime? fromDate,
            DateTime? toDate,
            int skip,
            int take,
            bool includeHidden = false,
            Models.BoardModel.BoardsOrder order = Models.BoardModel.BoardsOrder.UnreadFirst
        )
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // This is the same prefix match, on either the east or the west player name. Both
                // {0} markers refer to the single parameter.
                return await database.Boards
                    .FromSqlRaw(
                        $"SELECT * FROM {nameof(Board)}Table "
                      + $"WHERE {nameof(Board.EastPlayerName)} LIKE {{0}} "
                      + $"OR {nameof(Board.WestPlayerName)} LIKE {{0}}",
                        searchPartnerName + "%")
                    .Filter(fromDate, toDate, skip, take, includeHidden, order);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<FinishedBoardsChunk> GetBoardsByNotesAsync(
            string searchPattern,
            DateTime? fromDate,
            DateTime? toDate,
            int skip,
            int take,
            bool includeHidden = false,
            Models.BoardModel.BoardsOrder order = Models.BoardModel.BoardsOrder.UnreadFirst
        )
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // Putting % on both sides matches the pattern anywhere in the notes. For example,
                // "slam" matches "missed slam".
                return await database
                    .Boards.FromSqlRaw(
                        $"SELECT * FROM {nameof(Board)}Table "
                      + $"WHERE {nameof(Board.Notes)} LIKE {{0}}",
                        "%" + searchPattern + "%")
                    .Filter(fromDate, toDate, skip, take, includeHidden, order);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<bool> IsHiddenAsync(int compactBoardId)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // Only the IsHidden column is read. A missing board yields default(bool), which is
                // false, the same answer as a visible board.
                return await database.Boards.Where(item => item.BoardId == compactBoardId)
                    .Select(item => item.IsHidden)
                    .FirstOrDefaultAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task UpdateNotes(int boardId, string notes)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // The board is tracked by this context, so setting Notes and calling
                // SaveChangesAsync writes that change. An unknown id is ignored without error.
                // ConfigureAwait(false) does not upset the lock, because SemaphoreSlim can be
                // released from any thread.
                var board = await database.Boards
                    .FirstOrDefaultAsync(item => item.BoardId == boardId)
                    .ConfigureAwait(false);
                if (board != null)
                {
                    board.Notes = notes;

                    await database.SaveChangesAsync();
                }
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task ObserveBoard(int boardId, bool hasUnreadMessages)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                var board = await database.Boards
                    .FirstOrDefaultAsync(item => item.BoardId == boardId)
                    .ConfigureAwait(false);
                if (board != null)
                {
                    // Marks the board as seen and replaces its unread flag with the caller's
                    // value. Both flags drive the UnreadFirst order and GetUnreadBoardsCount.
                    board.IsObserved = true;
                    board.HasUnreadMessage = hasUnreadMessages;

                    await database.SaveChangesAsync();
                }
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<FinishedBoardsChunk> GetBoardsByIdsAsync(
            int[] boardIds,
            DateTime? fromDate,
            DateTime? toDate,
            int skip,
            int take,
            bool includeHidden = false,
            Models.BoardModel.BoardsOrder order = Models.BoardModel.BoardsOrder.UnreadFirst
        )
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // The id filter runs first, and Filter then adds the hidden and date conditions,
                // counting and paging within these ids only.
                return await database.Boards.Where(board => boardIds.Contains(board.BoardId))
                    .Filter(fromDate, toDate, skip, take, includeHidden, order);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task HideBoardAsync(int id)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                var board = await database.Boards.FirstOrDefaultAsync(item => item.BoardId == id);
                // An unknown id returns without saving anything.
                if (board == null)
                {
                    return;
                }

                board.IsHidden = true;
                await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<int> HideBoards(int[] ids)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // Loads the matching boards, sets IsHidden on each in memory, then saves them all
                // in one call. The return value is the count that SaveChangesAsync reports.
                foreach (var b in await database.Boards.Where(x => ids.Contains(x.BoardId))
                    .ToListAsync())
                {
                    b.IsHidden = true;
                }

                return await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<int> HideAllBoards()
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // Only visible boards are loaded, so every loaded board changes state. The count
                // returned is the number of boards that became hidden, and 0 when all were already
                // hidden.
                foreach (var b in await database.Boards.Where(x => !x.IsHidden).ToListAsync())
                {
                    b.IsHidden = true;
                }

                return await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<int> ShowAllBoards()
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // The mirror of HideAllBoards: only hidden boards are loaded, so the count is the
                // number of boards made visible.
                foreach (var b in await database.Boards.Where(x => x.IsHidden).ToListAsync())
                {
                    b.IsHidden = false;
                }

                return await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task HideBoardsByPartner(int partnerPlayerId)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // A board matches when the partner sat either east or west. Boards that are
                // already hidden are left out of the load, and unlike HideBoards no count is
                // returned.
                var boards = await database.Boards.Where(item => !item.IsHidden)
                    .Where(
                        item => item.EastPlayerId == partnerPlayerId
                             || item.WestPlayerId == partnerPlayerId)
                    .ToListAsync();

                foreach (var board in boards)
                {
                    board.IsHidden = true;
                }

                await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task UnHideBoard(int id)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                var board = await database.Boards.FirstOrDefaultAsync(item => item.BoardId == id)
                    .ConfigureAwait(false);
                if (board == null)
                {
                    return;
                }

                // Unknown ids were handled above, so the board exists when this line runs.
                board.IsHidden = false;
                await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<int> GetUnreadBoardsCount(bool includeHidden)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // The conditional picks either all boards or only visible ones before counting. A
                // board counts as unread when it has an unread message or was never observed, so a
                // new board with IsObserved false counts even with no messages.
                return await (includeHidden ? database.Boards : database.Boards.Where(
                        item => !item.IsHidden))
                    .CountAsync(x => x.HasUnreadMessage || !x.IsObserved);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<bool> HasUnreadMessageAsync(bool includeHidden)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                var query = (includeHidden ? database.Boards : database.Boards.Where(
                        item => !item.IsHidden)).AsQueryable();

                // Unlike GetUnreadBoardsCount, this checks only HasUnreadMessage. A board that is
                // unobserved but has no unread message does not make the result true.
                return await query.AnyAsync(b => b.HasUnreadMessage);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task AddRangeAsync(IEnumerable<Board> entities)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // All entities are inserted by a single SaveChangesAsync call in one context.
                await database.Boards.AddRangeAsync(entities);
                await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task AddAsync(Board board)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                await database.Boards.AddAsync(board);
                await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task UpdateRangeAsync(IEnumerable<Board> entities)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // UpdateRange attaches entities that came from other contexts and marks them for
                // update, so their columns are written back as given.
                database.Boards.UpdateRange(entities);
                await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<int> DeleteAll()
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                using var database = _contextFactory.Create();
                // Select(c => c) is still a query. RemoveRange enumerates it and loads every
                // board, and SaveChangesAsync then deletes them and returns how many rows it
                // removed.
                var boards = database.Boards.Select(c => c);
                database.Boards.RemoveRange(boards);
                return await database.SaveChangesAsync();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }
    }

    /// <summary>
    /// Holds the shared tail of the repository's list queries, so each search only supplies its own
    /// starting query.
    /// </summary>
    public static class QueryEx
    {
        /// <summary>
        /// Works on any IQueryable of boards, including raw SQL sources, and returns one page plus
        /// the total match count. It has no lock of its own, because each caller already holds the
        /// repository's semaphore.
        /// </summary>
        public static async Task<FinishedBoardsChunk> Filter(
            this IQueryable<Board> query,
            DateTime? fromDate,
            DateTime? toDate,
            int skip,
            int take,
            bool includeHidden = false,
            Models.BoardModel.BoardsOrder order = Models.BoardModel.BoardsOrder.UnreadFirst)
        {
            if (!includeHidden)
            {
                // Hidden boards are dropped by default. They stay in only when includeHidden is
                // true.
                query = query.Where(board => !board.IsHidden);
            }

            // The date range applies only when both ends are given. If only one is set, no date
            // filter is used. Both bounds are inclusive days: the date pickers give midnight, so
            // the range ends where the day after toDate begins.
            if (fromDate != null && toDate != null)
            {
                // For example, a toDate of 5 March at 14:30 gives a dayAfter of 6 March at 00:00,
                // so every board from 5 March is kept. Unlike toDate, fromDate is compared exactly
                // as given.
                var dayAfter = toDate.Value.Date.AddDays(1);
                query = query.Where(board => board.LastModified >= fromDate);
                query = query.Where(board => board.LastModified < dayAfter);
            }

            // The count is taken after filtering but before Skip and Take, so TotalCount is the
            // full number of matches. For example, with 57 matches, skip 40 and take 20, the page
            // holds 17 boards and TotalCount is 57.
            var totalCount = await query.CountAsync();

            if (order == Models.BoardModel.BoardsOrder.UnreadFirst)
            {
                // False sorts before true, so unobserved boards come first, then boards with
                // unread messages, then the newest among boards that are otherwise equal.
                query = query.OrderBy(b => b.IsObserved).ThenByDescending(b => b.HasUnreadMessage)
                    .ThenByDescending(x => x.LastModified);
            }
            else
            {
                // Newest first. Boards with the same LastModified put unobserved ones first, then
                // those with unread messages.
                query = query.OrderByDescending(b => b.LastModified).ThenBy(x => x.IsObserved)
                    .ThenByDescending(b => b.HasUnreadMessage);
            }

            // Paging runs in the query after ordering, so each page follows the chosen sort. A
            // skip past the end gives an empty list.
            var boards = await query.Skip(skip).Take(take).ToListAsync();

            // TotalCount and Boards differ whenever there is more than one page. Callers use
            // TotalCount to decide whether more pages exist.
            return new FinishedBoardsChunk { TotalCount = totalCount, Boards = boards };
        }
    }
}
