// Part of the backend stand-in: the topic routes (catalogue, buying topics and bundles with bid
// points, switching bought topics on or off) and the magazine contest routes (contests on offer,
// buying a round for the player and a partner, dealing its boards, the bid point balance).
// Refusals come as 200: topics with a WebcallResultModel code, contests with a message the app shows.
using System.Linq;
using Belnolin.Core.Shared.ApiRequests;
using Belnolin.Core.Shared.ApiResponses.Topics;
using Belnolin.Core.Shared.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class TopicRoutes
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/api/topics", (ServerState state) =>
                Results.Ok(new TopicResponse(state.Topics.Select(state.TopicOf))));

            app.MapGet("/api/topics/{topicId:int}", (int topicId, ServerState state) =>
            {
                var topic = state.Topics.FirstOrDefault(t => t.Id == topicId);
                return topic == null ? Results.Ok() : Results.Ok(state.TopicOf(topic));
            });

            app.MapGet("/api/topics/purchased", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(new PurchasedTopicsResponse(player.Topics
                    .Select(t => new PurchasedTopic { TopicId = t.Key, IsEnabled = t.Value })))));

            app.MapPost("/api/topics/purchase", (PurchaseTopicModel model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var topic = state.Topics.FirstOrDefault(t => t.Id == model.TopicId);
                    if (topic == null)
                        return Results.Ok(AccountRoutes.Refused("unknowntopic"));
                    return Results.Ok(Buy(player, new[] { topic }));
                }));

            app.MapPost("/api/topics/purchase-bundle", (PurchaseBundleModel model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    if (!state.Bundles.Any(b => b.Id == model.BundleId))
                        return Results.Ok(AccountRoutes.Refused("unknownbundle"));
                    // The topics of the bundle the player does not own yet, at their prices added up.
                    return Results.Ok(Buy(player, state.Topics.Where(t => t.BundleId == model.BundleId && !player.Topics.ContainsKey(t.Id)).ToArray()));
                }));

            app.MapPost("/api/topics/toggle-availability", (TogglePlayerTopicAvailabilityModel model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    if (!player.Topics.ContainsKey(model.TopicId))
                        return Results.Ok(AccountRoutes.Refused("notpurchased"));
                    player.Topics[model.TopicId] = model.IsEnabled;
                    return Results.Ok(new { Result = true, ResultMessage = (string)null });
                }));

            app.MapGet("/api/topics/magazinecontests", (HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    // Every contest round, with what this player did with it.
                    var contests = state.SeedList<MagazineContest>("magazineContests");
                    foreach (var contest in contests)
                    {
                        var bought = state.ContestPurchases.FirstOrDefault(p => p.PlayerId == player.Id && p.EventRoundId == contest.eventroundid);
                        contest.playerstatus = bought == null ? "open" : bought.Dealt ? "dealt" : "bought";
                        contest.partner = bought == null ? null : state.FindPlayer(bought.PartnerId)?.NickName;
                        contest.boardsdealt = bought?.Dealt == true ? contest.numboards : 0;
                    }
                    return Results.Ok(contests);
                }));

            app.MapPost("/api/topics/buycontest", (BuyMagazineContest model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var contest = state.SeedList<MagazineContest>("magazineContests").FirstOrDefault(c => c.eventroundid == model.eventroundid);
                    var partner = state.FindPlayer(model.player2id);
                    model.message = contest == null ? "This contest round is not on offer."
                        : model.player1id != player.Id ? "A contest round can only be bought for yourself."
                        : partner == null || partner == player ? "Choose another player as your partner."
                        : state.ContestPurchases.Any(p => p.PlayerId == player.Id && p.EventRoundId == contest.eventroundid) ? "You already bought this contest round."
                        : contest.price > player.BidPoints ? $"This contest round costs {contest.price} bid points; you have {player.BidPoints}."
                        : null;
                    if (model.message != null)
                        return Results.Ok(model);
                    var first = state.SeedList<ServerState.SeedContestBoards>("magazineContests").First(c => c.EventRoundId == contest.eventroundid).FirstBoard;
                    player.BidPoints -= contest.price;
                    model.firstboardnumber = first;
                    model.lastboardnumber = first + contest.numboards - 1;
                    state.ContestPurchases.Add(new ServerState.ContestPurchase
                    {
                        EventRoundId = contest.eventroundid,
                        PlayerId = player.Id,
                        PartnerId = partner.Id,
                        FirstBoard = model.firstboardnumber,
                        LastBoard = model.lastboardnumber,
                    });
                    return Results.Ok(model);
                }));

            app.MapPost("/api/topics/dealboardnumbers", (BuyMagazineContest model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var bought = state.ContestPurchases.FirstOrDefault(p => p.PlayerId == player.Id && p.EventRoundId == model.eventroundid
                        && p.PartnerId == model.player2id && p.FirstBoard == model.firstboardnumber && p.LastBoard == model.lastboardnumber);
                    if (bought == null || bought.Dealt)
                        return Results.Ok(new DealboardNumbersResponse { message = bought == null ? "This contest round was not bought." : "The boards of this contest round were already dealt." });
                    bought.Dealt = true;
                    // The round's deals by number, the same for every pair that buys it; the buyer sits West.
                    var partner = state.FindPlayer(bought.PartnerId);
                    for (var number = (int)bought.FirstBoard; number <= bought.LastBoard; number++)
                    {
                        if (!state.Deals.TryGetValue(number, out var deal))
                            state.Deals.Add(number, deal = new Deal { Number = number, EventRoundId = bought.EventRoundId, Hands = Deal.Shuffle() });
                        state.CreateBoard(player, partner, deal);
                    }
                    return Results.Ok(new DealboardNumbersResponse());
                }));

            app.MapPost("/api/topics/bidpoints", (PlayerBidPoint model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    // The balance is the server's: purchases already charged it, so the number sent is not taken.
                    return Results.Ok(new PlayerBidPoint { PlayerId = player.Id, BidPoints = player.BidPoints });
                }));
        }

        /// <summary>Buys the topics with bid points, all or none; the bought topics start switched off.</summary>
        static object Buy(Player player, ServerState.SeedTopic[] topics)
        {
            if (topics.Length == 0 || topics.Any(t => player.Topics.ContainsKey(t.Id)))
                return AccountRoutes.Refused("alreadypurchased");
            var price = topics.Sum(t => t.Price);
            if (price > player.BidPoints)
                return AccountRoutes.Refused("insufficientbidpoints");
            player.BidPoints -= price;
            foreach (var topic in topics)
                player.Topics[topic.Id] = false;
            return new { Result = true, ResultMessage = (string)null };
        }
    }
}
