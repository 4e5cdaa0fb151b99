/*
 * Creates boards with random deals through the backend. It turns the reply into a
 * BoardsCreationResult with BoardsCreationResults, which TopicBoards also uses to read the
 * returned ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraNor.Interfaces;
using Microsoft.AppCenter.Crashes;
using Prism.Services;

namespace DorraNor.BoardsCreation
{
    /// <summary>
    /// Boards with random deals (api/board-creator/create-multiple).
    /// </summary>
    public class RandomBoards : IBoardsCreationStrategy
    {
        public async Task<BoardsCreationResult> CreateBoardsAsync(int partnerId, int boardsCount, IBid72Service bid72Service, ITopicService topicService, IPageDialogService dialogService)
        {
            try
            {
                // Any exception from the call is reported to App Center Crashes with the partner
                // and the count. The caller then gets BoardCreationFailed rather than the
                // exception.
                var response = await bid72Service.CreateNewBoardsAsync(partnerId, boardsCount);
                return BoardsCreationResults.FromCreatedIds(response?.CreatedBoardIds);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "PartnerId", partnerId.ToString() },
                    { "BoardsCount", boardsCount.ToString() }
                });
                return new BoardsCreationResult(CreationResultStatus.BoardCreationFailed);
            }
        }
    }

    internal static class BoardsCreationResults
    {
        /// <summary>
        /// Boards were created when the backend returned at least one id.
        /// </summary>
        public static BoardsCreationResult FromCreatedIds(int[] createdBoardIds)
        {
            // Example: a null array or [] gives BoardCreationFailed, while [12, 13] gives
            // BoardsCreated carrying 12 and 13.
            if (createdBoardIds == null || !createdBoardIds.Any())
            {
                return new BoardsCreationResult(CreationResultStatus.BoardCreationFailed);
            }

            return new BoardsCreationResult(CreationResultStatus.BoardsCreated, createdBoardIds);
        }
    }
}
