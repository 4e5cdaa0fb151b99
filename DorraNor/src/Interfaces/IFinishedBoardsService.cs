/*
 * Declares one local-database query that combines a BoardFilterType and a search string with
 * optional date bounds, a hidden flag, a BoardsOrder and skip and take paging, and returns a
 * FinishedBoardsChunk.
 */
using System;
using System.Threading.Tasks;
using DorraNor.DAL.Repositories;
using DorraNor.Enums;
using DorraNor.Models;
using DorraNor.Models.BoardModel;

namespace DorraNor.Interfaces
{
    public interface IFinishedBoardsService
    {
          /// <summary>
          /// Gets boards from the local database.
          /// </summary>
          Task<FinishedBoardsChunk> GetBoards(
              BoardFilterType filterType,
              string searchQuery,
              DateTime? from, 
              DateTime? to,
              bool includeHidden,
              BoardsOrder order,
              int skip,
              int take);
    }
}
