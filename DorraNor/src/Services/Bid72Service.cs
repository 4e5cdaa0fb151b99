/*
 * Turns each board, player, partnership, push, version and purchase operation into a single
 * request through the injected IHttpService. Each method builds a relative route, placing ids or
 * escaped text in the path or query. Most methods return the HTTP task directly. The board-list
 * and single-board readers also convert server response types into client DTOs through
 * AutoMapper's static Mapper, so its maps for those types must be configured before those calls.
 * Beyond the HTTP service, the only outside state read is the current runtime platform and the
 * current player's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Belnolin.Core.Shared.ApiRequests;
using Belnolin.Core.Shared.ApiResponses;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using Belnolin.Core.Shared.Models;
using DorraNor.DTOs;
using DorraNor.Enums;
using DorraNor.Interfaces;
using DorraNor.Models;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Models;

namespace DorraNor.Services
{
    public class Bid72Service : IBid72Service
    {

        /// <summary>
        /// The only dependency. None of the routes here carry a host, so the address they resolve
        /// against must come from this service.
        /// </summary>
        private readonly IHttpService _httpService;

        public Bid72Service(IHttpService httpService)
        {
            _httpService = httpService;
        }

        /// <summary>
        /// Posts with no body; the board id in the path selects which active board's last call is
        /// taken back, and the result comes back as a WebcallResultModel.
        /// </summary>
        public Task<WebcallResultModel> UndoLastCall(int boardId)
        {
            return _httpService.PostAsync<WebcallResultModel>($"api/boards/active/{boardId}/undo-call");
        }
        /// <summary>
        /// The partner id travels as a query parameter, not a path segment, and this route has no
        /// api/ prefix, unlike most others here.
        /// </summary>
        public async Task<RankingModel> GetRanking(int partnerId)
        {
            return await _httpService.GetAsync<RankingModel>($"bid72/ranking?partnerId={partnerId}");
        }
        public async Task<string[]> GetProductCodes(InAppPurchaseType type)
        {
            // The enum is interpolated by its member name through ToString; the platform code is 1
            // on Android and 2 on any other runtime.
            var list = await _httpService.GetAsync<List<string>>($"api/{type}/?platform={(Device.RuntimePlatform == Device.Android ? "1" : "2")}");
            // The received list is copied into an array for callers.
            return list.ToArray();
        }
        /// <summary>
        /// GetConnectedPartners
        /// </summary>
        /// <returns>connected partners</returns>
        public async Task<List<PlayerModel>> GetConnectedPartners()
        {
            return await _httpService.GetAsync<List<PlayerModel>>($"api/players/me/partners");
        }

        /// <summary>
        /// DisablePartnershipVisibility
        /// </summary>
        public Task DisablePartnershipVisibilityAsync(int partnerId)
        {
            // The returned Task carries no payload, so callers learn only that the request
            // finished.
            return _httpService.PostAsync($"api/partnership/disable-with-partner/{partnerId}");
        }

        /// <summary>
        /// SearchPartners
        /// </summary>
        public Task<PlayerModel> SearchPartners(string partnerName)
        {
            // Escaping keeps spaces, slashes and @ in a nickname or e-mail inside a single path
            // segment, e.g. "a b" becomes "a%20b"; Uri.EscapeDataString throws
            // ArgumentNullException for a null name.
            var name = Uri.EscapeDataString(partnerName);
            return _httpService.GetAsync<PlayerModel>($"api/players/search-nickname-or-email/{name}");
        }

        /// <summary>
        /// GetPlayerInfo
        /// </summary>
        public Task<PlayerModel> GetPlayerInfo()
        {
            return _httpService.GetAsync<PlayerModel>("api/players/me");
        }

        /// <summary>
        /// InviteNewPlayer
        /// </summary>
        public async Task<PlayerModel> InviteNewPlayer(string firstName, string email)
        {
            // An anonymous object is enough here because only its property names and values form
            // the request body.
            var model = new { FirstName = firstName, Email = email };
            return await _httpService.PostAsync<PlayerModel>("api/players/invite", model);
        }

        /// <summary>
        /// SaveProfile
        /// </summary>
        public Task<WebcallResultModel> SaveProfileAsync(string firstName, string lastName, string nickName, string email, int? clubId)
        {
            // ClubId is nullable so a profile can be saved with no club; a null value is passed
            // along as is, not dropped here.
            var model = new
            {
                Email = email,
                FirstName = firstName,
                LastName = lastName,
                NickName = nickName,
                ClubId = clubId
            };

            return _httpService.PostAsync<WebcallResultModel>("api/players/me/update", model);
        }

        /// <summary>
        /// SearchBoardsByChat
        /// </summary>
        public async Task<int[]> GetFinishedBoardIdsByChat(string searchChatMessage)
        {
            // Escaped so that free chat text, including slashes or question marks, stays one path
            // segment instead of splitting the route or starting a query string.
            var query = Uri.EscapeDataString(searchChatMessage);
            return await _httpService.GetAsync<int[]>($"api/boards/finished/search/{query}");
        }

        /// <summary>
        /// GetGurus
        /// </summary>
        public async Task<PlayerResponse> GetGurus()
        {
            return await _httpService.GetAsync<PlayerResponse>("api/players/gurus");
        }

        /// <summary>
        /// The model is the first parameter, but the board id is what drives the route; the model
        /// only forms the body.
        /// </summary>
        public Task UpdateNotes(SaveNotesModel model, int boardId)
        {
            return _httpService.PostAsync($"api/boards/{boardId}/updateNotes", model);
        }
        /// <summary>
        /// GetNewBoard
        /// </summary>
        public async Task<CreateBoardResponse> GetNewBoardAsync(int partnerId, bool isFromTopics)
        {
            // The two flags are wrapped in a request model; the new board's details come back in
            // the CreateBoardResponse.
            var model = new CreateBoardModel(partnerId, isFromTopics);
            return await _httpService.PostAsync<CreateBoardResponse>("api/board-creator/create", model);
        }

        /// <summary>
        /// GetNewBoards
        /// </summary>
        public async Task<CreateBoardsResponse> CreateNewBoardsAsync(int partnerId, int boardsCount)
        {
            // The partner and the number of boards to create go in the body, and the reply is a
            // single CreateBoardsResponse covering the whole batch.
            var model = new CreateBoardsModel(partnerId, boardsCount);
            return await _httpService.PostAsync<CreateBoardsResponse>("api/board-creator/create-multiple", model);
        }

        /// <summary>
        /// GetNewBoardsFromTopicAsync
        /// </summary>
        public async Task<CreateBoardsResponse> CreateNewBoardsFromTopicAsync(int partnerId, int topicId, int boardsCount)
        {
            // Same reply type as CreateNewBoardsAsync, but the model adds the topic id and posts
            // to the topic-specific route.
            var model = new CreateBoardsFromTopicModel(partnerId, topicId, boardsCount);
            return await _httpService.PostAsync<CreateBoardsResponse>("api/board-creator/create-multiple-from-topic", model);
        }

        /// <summary>
        /// CheckIfPartnerIsGuruAsync
        /// </summary>
        public async Task<bool> CheckIfPartnerIsGuruAsync(int playerId)
        {
            return await _httpService.GetAsync<bool>($"api/players/{playerId}/is-guru");
        }

        /// <summary>
        /// GetNewBoardWithGuru
        /// </summary>
        public async Task<CreateBoardResponse> GetNewBoardWithGuruAsync(int partnerId, bool isFromTopics)
        {
            // Same reply type and flags as GetNewBoardAsync, but with a different model type and
            // route for a guru partner.
            var model = new CreateBoardWithGuruModel(partnerId, isFromTopics);
            return await _httpService.PostAsync<CreateBoardResponse>("api/board-creator/with-guru", model);
        }

        /// <summary>
        /// GetNewBoardByNumber
        /// </summary>
        public async Task<CreateBoardResponse> GetNewBoardByNumberAsync(int partnerId, int boardNumber)
        {
            // The board number is sent in the body together with the partner id, not in the route.
            var model = new CreateBoardByNumberModel(partnerId, boardNumber);
            return await _httpService.PostAsync<CreateBoardResponse>("api/board-creator/by-number", model);
        }

        /// <summary>
        /// CheckVersion
        /// </summary>
        public Task<AppVersionResponse> CheckVersion()
        {
            return _httpService.GetAsync<AppVersionResponse>("api/version");
        }

        /// <summary>
        /// UpdateVersion
        /// </summary>
        public Task UpdateVersionAsync(Guid appCenterGuid)
        {
            // The Guid itself is posted as the whole body, not wrapped in an object.
            return _httpService.PostAsync("api/version/UpdateVersion", appCenterGuid);
        }

        /// <summary>
        /// GetWelcomeScreenImageUrl
        /// </summary>
        public async Task<string> GetWelcomeScreenImageUrlAsync()
        {
            return await _httpService.GetAsync<string>($"api/version/GetImageUrl");
        }

        /// <summary>
        /// ObserveFinishedBoard
        /// </summary>
        public Task<WebcallResultModel> ObserveFinishedBoardAsync(int boardId)
        {
            return _httpService.PostAsync<WebcallResultModel>($"api/boards/finished/{boardId}/observe");
        }

        /// <summary>
        /// GetBadgeNumber
        /// </summary>
        public Task<int> GetBadgeNumber()
        {
            return _httpService.GetAsync<int>("api/players/badge");
        }

        /// <summary>
        /// RegisterForPush
        /// </summary>
        public Task RegisterForPush(PushDevice device)
        {
            // Subscribe returns no payload, while UnRegisterForPush below returns a
            // WebcallResultModel, so only unsubscribing lets callers inspect a result.
            return _httpService.PostAsync("api/push/subscribe", device);
        }

        /// <summary>
        /// UnRegisterForPush
        /// </summary>
        public Task<WebcallResultModel> UnRegisterForPush(PushDevice device)
        {
            return _httpService.PostAsync<WebcallResultModel>("api/push/unsubscribe", device);
        }

        /// <summary>
        /// PlaceCall
        /// </summary>
        public Task<bool> PlaceCallAsync(PlaceCallDto dto)
        {
            // Only the card value, suit and action from the DTO go into the body; CompactBoardId
            // is used for the route.
            var model = PlaceCallModel.Create(dto.CardValue, dto.CardSuit, dto.Action);
            return _httpService.PostAsync<bool>($"api/boards/active/{dto.CompactBoardId}/place-call", model);
        }

        /// <summary>
        /// GetNewBoardAfterFinished
        /// </summary>
        public async Task<NewBoardResponse> GetNewBoardAfterFinishedAsync(int finishedBoardId)
        {
            // POST with no body: the finished board's id in the path is the only input.
            return await _httpService.PostAsync<NewBoardResponse>($"api/board-creator/by-finished-board/{finishedBoardId}");
        }

        /// <summary>
        /// UnplayedBoardsLeft
        /// </summary>
        public Task<bool> UnplayedBoardsLeft(int topicId)
        {
            return _httpService.GetAsync<bool>($"api/boards/unplayedLeft/{topicId}");
        }

        /// <summary>
        /// Statistics.
        /// </summary>
        /// <param name="boardNumber">Board number.</param>
        /// <param name="pointReward">Point reward.</param>
        public async Task<BoardPointStatisticsResponse> GetBoardPointStatisticsAsync(int boardNumber, int pointReward)
        {
            // Both numbers are path segments, e.g. board number 12 with reward 3 requests
            // api/boards/finished/12/points/3/statistics.
            return await _httpService.GetAsync<BoardPointStatisticsResponse>($"api/boards/finished/{boardNumber}/points/{pointReward}/statistics");
        }

        /// <summary>
        /// GetPreviewableBoards.
        /// </summary>
        /// <returns>The previewable boards.</returns>        
        public Task<ActiveBoardPreviewResponse[]> GetActiveBoardPreviewsAsync()
        {
            return _httpService.GetAsync<ActiveBoardPreviewResponse[]>("api/boards/active/previews");
        }

        /// <summary>
        /// GetPreviewableBoards.
        /// </summary>
        /// <returns>The previewable boards.</returns>
        public async Task<FinishedBoardPreviewDto[]> GetFinishedBoardPreviewsAsync()
        {
            var dtos = await _httpService.GetAsync<FinishedBoardPreviewResponse[]>("api/boards/finished/previews");
            // A null response becomes an empty array, so callers can enumerate the result without
            // a null check.
            if (dtos == null) return new FinishedBoardPreviewDto[0];
            // Mapper.Map<FinishedBoardPreviewDto> is passed as a method group, converting each
            // response element in order.
            return dtos.Select(Mapper.Map<FinishedBoardPreviewDto>).ToArray();
        }

        /// <summary>
        /// GetCompactBoards.
        /// </summary>
        /// <returns>The compact boards.</returns>
        /// <param name="boardIds">Board identifiers.</param>
        public async Task<ActiveBoardDto[]> GetActiveBoardsAsync(int[] boardIds)
        {
            string queryParameters = null;
            // Only a non-empty id list adds a query. With null or no ids the suffix stays null,
            // string concatenation treats it as empty, and the plain route is requested.
            if (boardIds != null && boardIds.Any())
            {
                queryParameters = "?boardIds=";
                // Repeats the key once per id, e.g. ids 3 and 7 give ?boardIds=3&boardIds=7.
                queryParameters += string.Join("&boardIds=", boardIds);
            }

            var dtos = await _httpService.GetAsync<ActiveBoardResponse[]>("api/boards/active" + queryParameters);

            // Same empty-array fallback as the preview list, so callers never get null from this
            // method.
            if (dtos == null) return new ActiveBoardDto[0];

            return dtos.Select(Mapper.Map<ActiveBoardDto>).ToArray();
        }

        /// <summary>
        /// GetCompactBoards.
        /// </summary>
        /// <returns>The compact boards.</returns>
        /// <param name="boardIds">Board identifiers.</param>
        public async Task<FinishedBoardDto[]> GetFinishedBoardsAsync(int[] boardIds)
        {
            // Builds the same repeated boardIds query as GetActiveBoardsAsync, only against the
            // finished-board route.
            string queryParameters = null;
            if (boardIds != null && boardIds.Any())
            {
                queryParameters = "?boardIds=";
                queryParameters += string.Join("&boardIds=", boardIds);
            }

            var dtos = await _httpService.GetAsync<FinishedBoardResponse[]>("api/boards/finished" + queryParameters);

            if (dtos == null) return new FinishedBoardDto[0];

            return dtos.Select(Mapper.Map<FinishedBoardDto>).ToArray();
        }
        /// <summary>
        /// GetFinishedBoard.
        /// </summary>
        /// <returns>The finished board.</returns>
        /// <param name="boardId">Board identifier.</param>
        public async Task<FinishedBoardDto> GetFinishedBoardAsync(int boardId)
        {
            var dto = await _httpService.GetAsync<FinishedBoardResponse>($"api/boards/finished/{boardId}");
            return Mapper.Map<FinishedBoardDto>(dto);
        }

        /// <summary>
        /// GetActiveBoard.
        /// </summary>
        /// <returns>The active board.</returns>
        /// <param name="boardId">Board identifier.</param>
        public async Task<ActiveBoardDto> GetActiveBoardAsync(int boardId)
        {
            var dto = await _httpService.GetAsync<ActiveBoardResponse>($"api/boards/active/{boardId}");
            return Mapper.Map<ActiveBoardDto>(dto);
        }

        /// <summary>
        /// IsFinishedBoard
        /// </summary>
        public async Task<bool> IsFinishedBoardAsync(int boardId)
        {
            return await _httpService.GetAsync<bool>($"api/boards/{boardId}/isFinished");
        }

        /// <summary>
        /// GetFinishedBoardPreviewAsync
        /// </summary>
        public Task<FinishedBoardPreviewDto> GetFinishedBoardPreviewAsync(int boardId)
        {
            // Unlike GetFinishedBoardPreviewsAsync, this deserializes straight into the DTO type
            // with no AutoMapper step.
            return _httpService.GetAsync<FinishedBoardPreviewDto>($"api/boards/finished/{boardId}/preview");
        }

        /// <summary>
        /// HasPlayedAnyBoards
        /// </summary>
        public Task<bool> HasPlayedAnyBoards()
        {
            return _httpService.GetAsync<bool>("api/players/me/played-any-boards");
        }

        /// <summary>
        /// UpdateLanguage
        /// </summary>
        public Task<bool> UpdateLanguage(string language)
        {
            // The language string is placed in the path without escaping, so it has to be a plain
            // code free of reserved URL characters.
            return _httpService.PostAsync<bool>($"api/players/me/language/{language}");
        }

        /// <summary>
        /// subscriptionRestored
        /// </summary>
        public Task<bool> SubscriptionRestored()
        {
            return _httpService.PostAsync<bool>("api/players/me/subscription/restored");
        }

        /// <summary>
        /// CanCreateBoardWithPartnerAsync
        /// </summary>
        /// <param name="partnerId">guru id.</param>
        /// <returns>The can create board with partner.</returns>
        public Task<bool> CanCreateBoardWithPartnerAsync(int partnerId)
        {
            return _httpService.GetAsync<bool>($"api/players/me/can-create-board-with-partner/{partnerId}");
        }

        /// <summary>
        /// GetActiveBoardsWithGuruCountAsync
        /// </summary>
        /// <param name="partnerId">guru id.</param>
        /// <returns>count as int.</returns>
        public Task<int> GetActiveBoardsWithGuruCountAsync(int partnerId)
        {
            return _httpService.GetAsync<int>($"api/boards/active/count-with-guru/{partnerId}");
        }

        public Task<bool> IsEmailValidAsync(string email)
        {
            return _httpService.GetAsync<bool>($"api/mailboxer/check/{email}");
        }

        public Task SaveRawPurchaseAsync(RawPurchaseModel rawPurchase)
        {
            return _httpService.PostAsync($"api/Purchase/Raw", rawPurchase);
        }

        public Task<bool> DeleteProfile()
        {
            // A POST with no body against the caller's own profile; the bool is the server's
            // answer.
            return _httpService.PostAsync<bool>("api/players/me/erase");
        }
        public Task<BuyMagazineContest> BuyMagazineContest(BuyMagazineContest magazineContest)
        {
            // This and GetDealboardNumbers post the same BuyMagazineContest object; this one reads
            // the reply back as a BuyMagazineContest, the other as a DealboardNumbersResponse.
            return _httpService.PostAsync<BuyMagazineContest>("api/topics/buycontest", magazineContest);
        }

        public Task<DealboardNumbersResponse> GetDealboardNumbers(BuyMagazineContest magazineContest)
        {
            return _httpService.PostAsync<DealboardNumbersResponse>("api/topics/dealboardnumbers", magazineContest);
        }

        public Task UpdateBidPoints(int bidPoints)
        {
            // The player id is read from the static App.CurrentPlayer, so a current player must be
            // set before this is called.
            var PlayerPoints = new PlayerBidPoint { BidPoints = bidPoints,PlayerId=App.CurrentPlayer.PlayerId };
            // The reply is typed as PlayerBidPoint, but the method exposes only a plain Task, so
            // callers cannot read it.
            return _httpService.PostAsync<PlayerBidPoint>("api/topics/bidpoints", PlayerPoints);
        }
        public Task<List<PartnershipModel>> GetActivePartnerships()
        {
            return _httpService.GetAsync<List<PartnershipModel>>("api/players/active-partnerships");

        }

    }
}
