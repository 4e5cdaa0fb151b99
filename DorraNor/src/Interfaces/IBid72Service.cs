/*
 * Declares the app's asynchronous service calls for push registration, players and partners,
 * profile, boards, topics, purchases, bid points and versions. Board retrieval comes in active and
 * finished forms, each with a single-id call and an int-array overload that return DTOs. Creating
 * boards uses several entry points that return CreateBoardResponse or CreateBoardsResponse. Some
 * commands report their outcome through a WebcallResultModel or a bool, and others return a bare
 * Task.
 */
using Belnolin.Core.Shared.ApiRequests;
using Belnolin.Core.Shared.ApiResponses;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using Belnolin.Core.Shared.ApiResponses.Topics;
using Belnolin.Core.Shared.Models;
using DorraNor.Controls;
using DorraNor.DAL.Entities;
using DorraNor.DTOs;
using DorraNor.Enums;
using DorraNor.Models;
using DorraNor.Models.BoardModel;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin_Support.Models;

namespace DorraNor.Interfaces
{
    public interface IBid72Service
    {
        Task RegisterForPush(PushDevice device);

        /// <summary>
        /// Unregistering returns a WebcallResultModel for the caller to inspect, unlike
        /// RegisterForPush, which returns a bare Task.
        /// </summary>
        Task<WebcallResultModel> UnRegisterForPush(PushDevice device);

        Task<RankingModel> GetRanking(int partnerId);

        /// <summary>
        /// Returns an array of product codes which are still subscribed to. 
        /// </summary>
        Task<string[]> GetProductCodes(InAppPurchaseType type);

        Task<List<PlayerModel>> GetConnectedPartners();

        Task<PlayerModel> SearchPartners(string partnerName);

        Task<PlayerModel> GetPlayerInfo();

        Task<PlayerModel> InviteNewPlayer(string firstName, string email);

        /// <summary>
        /// clubId is a nullable int, so null can be passed in place of a club.
        /// </summary>
        Task<WebcallResultModel> SaveProfileAsync(string firstName, string lastName, string nickName, string email, int? clubId);

        Task<WebcallResultModel> ObserveFinishedBoardAsync(int compactBoardId);

        Task<WebcallResultModel> UndoLastCall(int compactBoardId);

        /// <summary>
        /// Returns board ids only. Their type matches the int array that
        /// IFinishedBoardRepository.GetBoardsByIdsAsync accepts.
        /// </summary>
        Task<int[]> GetFinishedBoardIdsByChat(string searchChatMessage);

        Task<PlayerResponse> GetGurus();

        Task UpdateNotes(SaveNotesModel model, int boardId);

        Task DisablePartnershipVisibilityAsync(int partnerId);

        Task<int> GetBadgeNumber();

        Task<AppVersionResponse> CheckVersion();

        /// <summary>
        /// Takes a Guid from the caller, while IVersionService.UpdateVersionAsync takes no
        /// arguments.
        /// </summary>
        Task UpdateVersionAsync(Guid appCenterGuid);

        Task<bool> PlaceCallAsync(PlaceCallDto dto);

        Task<BoardPointStatisticsResponse> GetBoardPointStatisticsAsync(int boardNumber, int pointReward);

        Task<string> GetWelcomeScreenImageUrlAsync();

        Task<ActiveBoardPreviewResponse[]> GetActiveBoardPreviewsAsync();

        Task<FinishedBoardPreviewDto[]> GetFinishedBoardPreviewsAsync();

        Task<ActiveBoardDto> GetActiveBoardAsync(int boardId);

        /// <summary>
        /// Array overload that fetches several active boards in one call. GetActiveBoardAsync
        /// fetches a single one.
        /// </summary>
        Task<ActiveBoardDto[]> GetActiveBoardsAsync(int[] boardIds);

        Task<FinishedBoardDto[]> GetFinishedBoardsAsync(int[] boardIds);

        Task<FinishedBoardDto> GetFinishedBoardAsync(int boardId);

        Task<bool> IsFinishedBoardAsync(int boardId);

        /// <summary>
        /// The guru and by-number variants below share this CreateBoardResponse result. The
        /// by-number variant replaces isFromTopics with a board number.
        /// </summary>
        Task<CreateBoardResponse> GetNewBoardAsync(int partnerId, bool isFromTopics);

        Task<CreateBoardResponse> GetNewBoardWithGuruAsync(int partnerId, bool isFromTopics);

        Task<CreateBoardResponse> GetNewBoardByNumberAsync(int partnerId, int boardNumber);

        Task<NewBoardResponse> GetNewBoardAfterFinishedAsync(int finishedBoardId);

        Task<bool> UnplayedBoardsLeft(int topicId);

        Task<FinishedBoardPreviewDto> GetFinishedBoardPreviewAsync(int boardId);

        Task<bool> HasPlayedAnyBoards();

        Task<bool> UpdateLanguage(string language);

        Task<bool> SubscriptionRestored();

        /// <summary>
        /// boardsCount sets how many boards are requested. The topic variant below adds a topicId
        /// between partner and count.
        /// </summary>
        Task<CreateBoardsResponse> CreateNewBoardsAsync(int partnerId, int boardsCount);

        Task<CreateBoardsResponse> CreateNewBoardsFromTopicAsync(int partnerId, int topicId, int boardsCount);

        Task<bool> CheckIfPartnerIsGuruAsync(int playerId);

        Task<bool> CanCreateBoardWithPartnerAsync(int partnerId);

        Task<int> GetActiveBoardsWithGuruCountAsync(int partnerId);

        Task<bool> IsEmailValidAsync(string email);

        Task SaveRawPurchaseAsync(RawPurchaseModel rawPurchase);

        /// <summary>
        /// Takes and returns the same BuyMagazineContest type. GetDealboardNumbers takes that type
        /// as well.
        /// </summary>
        Task<BuyMagazineContest> BuyMagazineContest(BuyMagazineContest magazineContest);

        Task<DealboardNumbersResponse> GetDealboardNumbers(BuyMagazineContest magazineContest);

        Task<bool> DeleteProfile();

        Task UpdateBidPoints(int bidPoints);

        Task<List<PartnershipModel>> GetActivePartnerships();
    }
}
