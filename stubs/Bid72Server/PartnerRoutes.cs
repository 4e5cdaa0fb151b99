// Stand-in backend: the player's partners (api/players/me/partners, api/players/active-partnerships,
// api/partnership/disable-with-partner/{id}), whether a board can be made with one, whether the
// player has any boards and the badge (boards where it is the player's turn). Partners are the
// players one has boards with; a hidden partner shows again once a new board is made with them.
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class PartnerRoutes
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/api/players/me/partners", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.PartnersOf(player).Select(p => new PlayerModel
                {
                    PlayerId = p.Id,
                    FirstName = p.FirstName,
                    LastName = p.LastName,
                    NickName = p.NickName,
                    Email = p.Email,
                    ClubId = p.ClubId,
                    GuruLevel = p.GuruLevel,
                    PlayerName = string.IsNullOrWhiteSpace(p.NickName) ? p.Email : p.NickName,
                    Language = p.Language,
                }).ToList())));

            // The partners shown, with how many boards the player has with each.
            app.MapGet("/api/players/active-partnerships", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.PartnersOf(player).Select(p => new PartnershipModel
                {
                    PlayerId = p.Id,
                    FirstName = p.FirstName,
                    LastName = p.LastName,
                    NickName = p.NickName,
                    GuruLevel = p.GuruLevel == DifficultyLevel.None ? null : (int)p.GuruLevel,
                    NumBoards = state.BoardsOf(player).Count(b => b.PartnerOf(player.Id) == p.Id),
                }).ToList())));

            app.MapPost("/api/partnership/disable-with-partner/{id:int}", (int id, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    if (!state.HiddenPartners.TryGetValue(player.Id, out var hidden))
                        state.HiddenPartners[player.Id] = hidden = new HashSet<int>();
                    hidden.Add(id);
                    return Results.Ok();
                }));

            app.MapGet("/api/players/me/can-create-board-with-partner/{id:int}", (int id, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var partner = state.FindPlayer(id);
                    return Results.Ok(partner != null && partner.Id != player.Id && !state.GuruLimitReached(player, partner));
                }));

            app.MapGet("/api/players/me/played-any-boards", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.BoardsOf(player).Any())));

            app.MapGet("/api/players/badge", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.BoardsOf(player).Count(b => b.IsTurnOf(player.Id)))));
        }
    }
}
