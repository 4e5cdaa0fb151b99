// Stand-in backend: the board routes (api/boards/...): the player's active and finished boards and
// their previews, placing and undoing calls, notes, observing, topic deals left, point statistics
// and the pros from seed.json. Boards of a topic are scored with stars, the others with points
// (IsPointRewardSystem); both rank the board's final contract among those of the other pairs on
// the deal. A refused call answers false (the app reads only whether the auction finished), a
// refused undo answers Result false with the reason the app shows. A finished topic board carries
// the topic's statistics and its correct bidding (the auction most pairs bid on the deal); the
// star ranking of a partner's players is under bid72/ranking.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Belnolin.Core.Shared.ApiRequests;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using Belnolin.Core.Shared.ApiResponses.CompactBoards.Base;
using Belnolin.Core.Shared.ApiResponses.Topics;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class BoardRoutes
    {
        /// <summary>
        /// The single preview is read as the app's FinishedBoardPreviewDto, which holds the
        /// requesting player's notes and observed state instead of both seats' ones.
        /// </summary>
        public class FinishedBoardPreviewAnswer : FinishedBoardPreviewResponse
        {
            public string Notes { get; set; }
            public bool IsObserved { get; set; }
        }

        public static void Map(WebApplication app)
        {
            app.MapGet("/api/boards/active", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(Chosen(context, state, player, false).Select(b => ActiveOf(state, b, player)).ToArray())));

            app.MapGet("/api/boards/active/previews", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.BoardsOf(player).Where(b => !b.IsFinished)
                    .Select(b => PreviewOf<ActiveBoardPreviewResponse>(state, b, player)).ToArray())));

            app.MapGet("/api/boards/active/{id:int}", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) => Results.Ok(ActiveOf(state, board, player))));

            app.MapPost("/api/boards/active/{id:int}/place-call", (int id, PlaceCallModel model, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) => Results.Ok(board.Place(player.Id, CallOf(model)) == null && board.IsFinished)));

            app.MapPost("/api/boards/active/{id:int}/undo-call", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) => board.Undo(player.Id) is string refusal
                    ? Results.Ok(AccountRoutes.Refused(refusal))
                    : Results.Ok(new { Result = true, ResultMessage = (string)null })));

            app.MapGet("/api/boards/active/count-with-guru/{partnerId:int}", (int partnerId, HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.ActiveBoardsWith(player, partnerId))));

            app.MapGet("/api/boards/finished", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(Chosen(context, state, player, true).Select(b => FinishedOf(state, b, player)).ToArray())));

            app.MapGet("/api/boards/finished/previews", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.BoardsOf(player).Where(b => b.IsFinished)
                    .Select(b => FinishedPreviewOf(state, b, player)).ToArray())));

            app.MapGet("/api/boards/finished/{id:int}", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) => Results.Ok(FinishedOf(state, board, player))));

            app.MapGet("/api/boards/finished/{id:int}/preview", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) => Results.Ok(FinishedPreviewOf(state, board, player))));

            app.MapPost("/api/boards/finished/{id:int}/observe", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) =>
                {
                    board.Opened.Add(player.Id);
                    return Results.Ok(new { Result = true, ResultMessage = (string)null });
                }));

            // How many pairs finished the deal, and how many of them scored these points.
            app.MapGet("/api/boards/finished/{boardNumber:int}/points/{pointReward:int}/statistics",
                (int boardNumber, int pointReward, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var finished = state.Boards.Where(b => b.Deal.Number == boardNumber && b.IsFinished).ToList();
                    return Results.Ok(new BoardPointStatisticsResponse(finished.Count, finished.Count(b => state.PointsOf(b) == pointReward)));
                }));

            app.MapGet("/api/boards/{id:int}/isFinished", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) => Results.Ok(board.IsFinished)));

            app.MapPost("/api/boards/{id:int}/updateNotes", (int id, SaveNotesModel model, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) =>
                {
                    board.Notes[player.Id] = model.Notes;
                    return Results.Ok();
                }));

            // Whether the topic has a deal the player has no board on yet (or may still deal one).
            app.MapGet("/api/boards/unplayedLeft/{topicId:int}", (int topicId, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var deals = state.Deals.Values.Where(d => d.TopicId == topicId).ToList();
                    return Results.Ok(deals.Count < ServerState.DealsPerTopic
                        || deals.Any(d => !state.BoardsOf(player).Any(b => b.Deal == d)));
                }));

            // The star ranking of the players who played with the partner (the app asks it without "api/").
            app.MapGet("/bid72/ranking", (int partnerId, HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.Ranking(player, partnerId))));

            app.MapGet("/api/boards/bidwithpro", (HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var pros = state.Seed["bidWithPros"]?.Deserialize<List<BidWithPro>>(new JsonSerializerOptions(JsonSerializerDefaults.Web));
                    return Results.Ok((pros ?? new List<BidWithPro>()).Where(p => p.IsPublic).ToList());
                }));
        }

        /// <summary>The player's active or finished boards, only those of the boardIds query parameters when given.</summary>
        static IEnumerable<Board> Chosen(HttpContext context, ServerState state, Player player, bool finished)
        {
            var ids = context.Request.Query["boardIds"].Select(v => int.TryParse(v, out var id) ? id : 0).ToList();
            return state.BoardsOf(player).Where(b => b.IsFinished == finished && (ids.Count == 0 || ids.Contains(b.Id)));
        }

        /// <summary>The call as BiddingHelper stores it ("" for a pass), or null when the request names none.</summary>
        static string CallOf(PlaceCallModel model)
        {
            var action = model.Action?.Trim().ToUpperInvariant() ?? "";
            if (action != "")
                return action switch { "PASS" => "", "X" => "X", "XX" => "XX", _ => null };
            var level = model.CardValue?.Trim() ?? "";
            var suit = model.CardSuit?.Trim().ToUpperInvariant() ?? "";
            return level.Length == 1 && level[0] >= '1' && level[0] <= '7' && new[] { "C", "D", "H", "S", "NT" }.Contains(suit)
                ? level + suit
                : null;
        }

        static string NameOf(ServerState state, int playerId) => state.FindPlayer(playerId).NickName;

        static ActiveBoardResponse ActiveOf(ServerState state, Board board, Player player) => new ActiveBoardResponse
        {
            BoardId = board.Id,
            BoardNumber = board.Deal.Number,
            TopicId = board.Deal.TopicId,
            TopicTitle = state.FindTopic(board.Deal.TopicId)?.Title,
            ActualCalls = board.ActualCalls,
            Dealer = board.Deal.Dealer,
            Vulnerable = board.Deal.Vulnerable,
            Notes = board.NotesOf(player.Id),
            EastPlayerId = board.EastId,
            WestPlayerId = board.WestId,
            WestHand = board.Deal.Hand(PositionType.West),
            EastHand = board.Deal.Hand(PositionType.East),
            EastPlayerName = NameOf(state, board.EastId),
            WestPlayerName = NameOf(state, board.WestId),
            HasMessages = board.Chat.Any(),
            HasNewMessage = board.HasNewMessage(player.Id),
        };

        static T PreviewOf<T>(ServerState state, Board board, Player player) where T : BoardPreviewResponseBase, new() => new T
        {
            BoardId = board.Id,
            BoardNumber = board.Deal.Number,
            EastPlayerName = NameOf(state, board.EastId),
            WestPlayerName = NameOf(state, board.WestId),
            EastPlayerId = board.EastId,
            WestPlayerId = board.WestId,
            TopicBoard = board.Deal.TopicId != null,
            HasMessages = board.Chat.Any(),
            HasUnreadMessage = board.HasNewMessage(player.Id),
            LastModified = board.LastModified,
            WestHand = board.Deal.Hand(PositionType.West),
            EastHand = board.Deal.Hand(PositionType.East),
            Dealer = board.Deal.Dealer,
            ActualCalls = board.ActualCalls,
        };

        static FinishedBoardPreviewAnswer FinishedPreviewOf(ServerState state, Board board, Player player)
        {
            var answer = PreviewOf<FinishedBoardPreviewAnswer>(state, board, player);
            answer.WestObservingStatus = board.Opened.Contains(board.WestId) ? ObservingStatus.Opened : ObservingStatus.UnOpened;
            answer.EastObservingStatus = board.Opened.Contains(board.EastId) ? ObservingStatus.Opened : ObservingStatus.UnOpened;
            answer.WestPlayerNotes = board.NotesOf(board.WestId);
            answer.EastPlayerNotes = board.NotesOf(board.EastId);
            answer.Notes = board.NotesOf(player.Id);
            answer.IsObserved = board.Opened.Contains(player.Id);
            if (board.IsFinished && board.Deal.TopicId != null)
                answer.Stars = state.StarsOf(board);
            else if (board.IsFinished)
            {
                answer.Points = state.PointsOf(board);
                answer.PointScoredContract = board.Contract.FullContract;
            }
            return answer;
        }

        static FinishedBoardResponse FinishedOf(ServerState state, Board board, Player player)
        {
            var byStars = board.Deal.TopicId != null;
            var stars = state.StarResults(board.Deal.Number);
            var topic = state.FindTopic(board.Deal.TopicId);
            var difficulty = topic == null ? null : state.DifficultyOf(topic);
            var played = topic == null ? new List<Board>() : state.FinishedOnTopic(player, topic.Id);
            return new FinishedBoardResponse
            {
                BoardId = board.Id,
                TopicId = board.Deal.TopicId,
                TopicTitle = topic?.Title,
                TopicDifficulty = difficulty,
                // The topic's statistics for the player: boards bid as most pairs bid them at the
                // starter level, stars earned above it.
                StarterStatistics = difficulty == DifficultyLevel.Starter
                    ? new StarterTopicPlayerStatisticsResponse(topic.Title, played.Count, played.Count(b => b.ActualCalls == state.CorrectCalls(b.Deal)))
                    : null,
                NonStarterStatistics = difficulty > DifficultyLevel.Starter
                    ? new NonStarterTopicPlayerStatisticsResponse
                    {
                        TopicTitle = topic.Title,
                        PlayedTopicBoards = played.Count,
                        AverageRating = played.Count == 0 ? 0 : played.Average(state.StarsOf),
                        PlayerTotalReward = played.Sum(state.StarsOf),
                    }
                    : null,
                RoboCalls = byStars ? state.CorrectCalls(board.Deal) : null,
                ActualCalls = board.ActualCalls,
                Dealer = board.Deal.Dealer,
                BoardNumber = board.Deal.Number,
                Notes = board.NotesOf(player.Id),
                WestHand = board.Deal.Hand(PositionType.West),
                EastHand = board.Deal.Hand(PositionType.East),
                LastModified = board.LastModified,
                IsPointRewardSystem = !byStars,
                PointRewardedContracts = byStars ? null : state.PointRewardedContracts(board.Deal.Number),
                Points = byStars || !board.IsFinished ? 0 : state.PointsOf(board),
                Stars = byStars && board.IsFinished ? state.StarsOf(board) : 0,
                OneStarResults = byStars ? stars[0] : null,
                TwoStarResults = byStars ? stars[1] : null,
                ThreeStarResults = byStars ? stars[2] : null,
                HasMessages = board.Chat.Any(),
                HasNewMessage = board.HasNewMessage(player.Id),
                Vulnerable = board.Deal.Vulnerable,
                EastPlayerName = NameOf(state, board.EastId),
                WestPlayerName = NameOf(state, board.WestId),
                EastPlayerId = board.EastId,
                WestPlayerId = board.WestId,
            };
        }
    }
}
