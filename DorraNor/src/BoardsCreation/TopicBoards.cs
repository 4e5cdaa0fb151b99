using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using Microsoft.AppCenter.Crashes;
using Prism.Services;

namespace DorraNor.BoardsCreation
{
    /// <summary>
    /// Boards with deals of one topic (api/board-creator/create-multiple-from-topic). The player
    /// must own the topic: a topic not bought yet is offered for its price in bid points first.
    /// </summary>
    public class TopicBoards : IBoardsCreationStrategy
    {
        private readonly int _topicId;
        private readonly bool _sameTopic;
        private readonly int _bidPoints;

        /// <param name="topicId">Topic of the board the new boards follow.</param>
        /// <param name="sameTopic">False when the player chose not to stay on this topic.</param>
        /// <param name="bidPoints">The player's bid point balance.</param>
        public TopicBoards(int topicId, bool sameTopic, int bidPoints)
        {
            _topicId = topicId;
            _sameTopic = sameTopic;
            _bidPoints = bidPoints;
        }

        /// <summary>
        /// Not the same topic: TopicRejectedByUser (the caller opens the topic choice). Topic not
        /// owned: InsufficientBidPoints when the price is above the balance (a price equal to the
        /// balance is affordable), TopicPurchaseDeclined when the player says no to the purchase,
        /// TopicPurchaseFailed when the backend refuses it. Then the boards are created:
        /// BoardsCreated with their ids, or BoardCreationFailed when none came back.
        /// </summary>
        public async Task<BoardsCreationResult> CreateBoardsAsync(int partnerId, int boardsCount, IBid72Service bid72Service, ITopicService topicService, IPageDialogService dialogService)
        {
            if (!_sameTopic)
            {
                return new BoardsCreationResult(CreationResultStatus.TopicRejectedByUser);
            }

            if (!await topicService.IsPurchasedAsync(_topicId))
            {
                var topic = await topicService.GetTopicAsync(_topicId);
                if (topic == null)
                {
                    return new BoardsCreationResult(CreationResultStatus.BoardCreationFailed);
                }

                if (topic.TopicPrice > _bidPoints)
                {
                    return new BoardsCreationResult(CreationResultStatus.InsufficientBidPoints);
                }

                var confirmed = await dialogService.DisplayAlertAsync(
                    string.Format(LocalizationResourceManager.Instance["BuyTopicTitle"], topic.TopicTitle),
                    string.Format(LocalizationResourceManager.Instance["YourCurrentBalance"], _bidPoints) + Environment.NewLine +
                    string.Format(LocalizationResourceManager.Instance["TopicSelectedCost"], topic.TopicPrice),
                    LocalizationResourceManager.Instance["Confirm"],
                    LocalizationResourceManager.Instance["Cancel"]);

                if (!confirmed)
                {
                    return new BoardsCreationResult(CreationResultStatus.TopicPurchaseDeclined);
                }

                var purchase = await topicService.PurchaseTopicAsync(_topicId);
                if (purchase == null || !purchase.Result)
                {
                    return new BoardsCreationResult(CreationResultStatus.TopicPurchaseFailed);
                }

                // The balance shown elsewhere follows the purchase.
                if (App.CurrentPlayer != null)
                {
                    App.CurrentPlayer.BidPoints = _bidPoints - topic.TopicPrice;
                }
            }

            try
            {
                var response = await bid72Service.CreateNewBoardsFromTopicAsync(partnerId, _topicId, boardsCount);
                return BoardsCreationResults.FromCreatedIds(response?.CreatedBoardIds);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "PartnerId", partnerId.ToString() },
                    { "TopicId", _topicId.ToString() },
                    { "BoardsCount", boardsCount.ToString() }
                });
                return new BoardsCreationResult(CreationResultStatus.BoardCreationFailed);
            }
        }
    }
}
