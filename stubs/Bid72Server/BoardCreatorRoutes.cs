// Stand-in backend: the board creator routes (api/board-creator/...). A new board is made with a
// partner or a guru on the first deal none of the two has played (a new deal when there is none),
// on a topic's deals, on a deal by its number, or after a finished board. The player who makes it
// sits West, the partner East. Refusals come as 200 the way the app reads them: a NewBoard without
// number ("board could not be created"), no NewBoard for an unknown number, MaxBoards with the
// guru's name when the guru has no room for more boards, no ids for several boards.
using System;
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.ApiRequests;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using Belnolin.Core.Shared.ApiResponses.Dto;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Infrastructure;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class BoardCreatorRoutes
    {
        public static void Map(WebApplication app)
        {
            app.MapPost("/api/board-creator/create", (CreateBoardModel model, HttpContext context, ServerState state) =>
                CreateOne(context, state, model.PartnerId, false, UnplayedDeal(state, model.IsFromTopics)));

            app.MapPost("/api/board-creator/with-guru", (CreateBoardWithGuruModel model, HttpContext context, ServerState state) =>
                CreateOne(context, state, model.PartnerId, true, UnplayedDeal(state, model.IsFromTopics)));

            app.MapPost("/api/board-creator/by-number", (CreateBoardByNumberModel model, HttpContext context, ServerState state) =>
                state.Answer(context, player => state.Deals.TryGetValue(model.BoardNumber, out var deal)
                    ? CreateOne(context, state, model.PartnerId, false, (_, _) => deal)
                    : Results.Ok(new CreateBoardResponse())));

            app.MapPost("/api/board-creator/create-multiple", (CreateBoardsModel model, HttpContext context, ServerState state) =>
                CreateMany(context, state, model.PartnerId, model.BoardsCount, null));

            app.MapPost("/api/board-creator/create-multiple-from-topic", (CreateBoardsFromTopicModel model, HttpContext context, ServerState state) =>
                CreateMany(context, state, model.PartnerId, model.BoardsCount, model.TopicId));

            // The next board with the same partner (and topic) once one is finished, while they have
            // fewer than Constants.MaxOpenBoardsAfterFinishedCount active boards; no body otherwise.
            app.MapPost("/api/board-creator/by-finished-board/{id:int}", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, finished) =>
                {
                    var partner = state.FindPlayer(finished.PartnerOf(player.Id));
                    if (!finished.IsFinished || state.ActiveBoardsWith(player, partner.Id) >= Constants.MaxOpenBoardsAfterFinishedCount
                        || state.GuruLimitReached(player, partner))
                        return Results.Ok();
                    var deal = state.NextDeal(finished.Deal.TopicId, player.Id, partner.Id);
                    return deal == null ? Results.Ok() : Results.Ok(NewBoardOf(state, state.CreateBoard(player, partner, deal)));
                }));
        }

        static IResult CreateOne(HttpContext context, ServerState state, int partnerId, bool withGuru, Func<Player, Player, Deal> dealFor) =>
            state.Answer(context, player =>
            {
                var partner = state.FindPlayer(partnerId);
                if (partner == null || partner.Id == player.Id || (withGuru && partner.GuruLevel == DifficultyLevel.None))
                    return Results.Ok(new CreateBoardResponse { NewBoard = new NewBoardResponse() });
                if (state.GuruLimitReached(player, partner))
                    return Results.Ok(new CreateBoardResponse { MaxBoards = Constants.MaximumGuruBoardsDefault, GuruName = partner.NickName });
                var deal = dealFor(player, partner);
                var board = deal == null ? null : state.CreateBoard(player, partner, deal);
                return Results.Ok(new CreateBoardResponse { NewBoard = board == null ? new NewBoardResponse() : NewBoardOf(state, board) });
            });

        static IResult CreateMany(HttpContext context, ServerState state, int partnerId, int count, int? topicId) =>
            state.Answer(context, player =>
            {
                var partner = state.FindPlayer(partnerId);
                var ids = new List<int>();
                while (partner != null && partner.Id != player.Id && ids.Count < count && !state.GuruLimitReached(player, partner))
                {
                    var deal = state.NextDeal(topicId, player.Id, partner.Id);
                    if (deal == null)
                        break;
                    ids.Add(state.CreateBoard(player, partner, deal).Id);
                }
                return Results.Ok(new CreateBoardsResponse { CreatedBoardIds = ids.ToArray() });
            });

        /// <summary>
        /// A deal neither of the two has played: without topic, or of the first of the player's
        /// topics that still has one.
        /// </summary>
        static Func<Player, Player, Deal> UnplayedDeal(ServerState state, bool fromTopics) => (player, partner) => fromTopics
            ? player.Topics.Where(t => t.Value).Select(t => t.Key).OrderBy(t => t).Select(t => state.NextDeal(t, player.Id, partner.Id)).FirstOrDefault(d => d != null)
            : state.NextDeal(null, player.Id, partner.Id);

        public static NewBoardResponse NewBoardOf(ServerState state, Board board)
        {
            var west = state.FindPlayer(board.WestId);
            var east = state.FindPlayer(board.EastId);
            var template = new BoardTemplateDto
            {
                Id = board.Deal.Number,
                Number = board.Deal.Number,
                TopicId = board.Deal.TopicId,
                Vulnerable = board.Deal.Vulnerable,
                HandWest = board.Deal.Hand(PositionType.West),
                HandEast = board.Deal.Hand(PositionType.East),
                Dealer = board.Deal.Dealer,
            };
            var guruLevel = east.GuruLevel != DifficultyLevel.None ? east.GuruLevel : (DifficultyLevel?)null;
            var answer = NewBoardResponse.CreateNewBoardResponse(board.Id, template, east.Id, west.Id, east.NickName, west.NickName, board.LastModified, guruLevel);
            answer.CreateDate = board.LastModified;
            return answer;
        }
    }
}
