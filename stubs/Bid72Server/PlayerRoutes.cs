// Part of the backend stand-in: the player routes of Bid72Service (the player's own record,
// profile, language, erasing, gurus, finding and inviting partners, e-mail check), the clubs and
// the push device registrations. Refusals come as 200 with their code.
using System;
using System.Linq;
using Belnolin.Core.Shared.ApiResponses;
using Belnolin.Core.Shared.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class PlayerRoutes
    {
        public record ProfileModel(string Email, string FirstName, string LastName, string NickName, int? ClubId);

        public record InviteModel(string FirstName, string Email);

        public static void Map(WebApplication app)
        {
            app.MapGet("/api/players/me", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(OwnModel(state, player))));

            app.MapPost("/api/players/me/update", (ProfileModel model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var nickName = model.NickName?.Trim();
                    var email = model.Email?.Trim() ?? player.Email;
                    if (string.IsNullOrEmpty(nickName))
                        return Results.Ok(AccountRoutes.Refused("invalidnickname"));
                    if (state.Players.Any(p => p != player && string.Equals(p.NickName, nickName, StringComparison.OrdinalIgnoreCase)))
                        return Results.Ok(AccountRoutes.Refused("duplicatenickname"));
                    if (!AccountRoutes.IsEmail(email))
                        return Results.Ok(AccountRoutes.Refused("invalidemail"));
                    if (state.Players.Any(p => p != player && string.Equals(p.Email, email, StringComparison.OrdinalIgnoreCase)))
                        return Results.Ok(AccountRoutes.Refused("duplicateusername"));
                    var club = model.ClubId == null ? null : state.Clubs.FirstOrDefault(c => c.Id == model.ClubId);
                    if (model.ClubId != null && club == null)
                        return Results.Ok(AccountRoutes.Refused("unknownclub"));
                    player.NickName = nickName;
                    player.Email = email;
                    player.FirstName = model.FirstName;
                    player.LastName = model.LastName;
                    player.ClubId = club?.Id;
                    player.ClubName = club?.Name;
                    return Results.Ok(new { Result = true, ResultMessage = (string)null });
                }));

            app.MapPost("/api/players/me/erase", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.Players.Remove(player))));

            app.MapPost("/api/players/me/language/{language}", (string language, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    if (string.IsNullOrWhiteSpace(language))
                        return Results.Ok(false);
                    player.Language = language.Trim().ToLowerInvariant();
                    return Results.Ok(true);
                }));

            app.MapPost("/api/players/me/subscription/restored", (HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    // The server knows no store receipts: only days it already holds count as restored.
                    return Results.Ok(player.DaysLeft > 0);
                }));

            app.MapGet("/api/players/gurus", (HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(new PlayerResponse(state.Players
                    .Where(p => p.IsGuru && p != player)
                    .OrderBy(p => p.GuruLevel)
                    .Select(p => PartnerModel(state, p))))));

            app.MapGet("/api/players/{playerId:int}/is-guru", (int playerId, ServerState state) =>
                Results.Ok(state.FindPlayer(playerId)?.IsGuru ?? false));

            app.MapGet("/api/players/search-nickname-or-email/{name}", (string name, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    // No body when nobody (else) has that nickname or e-mail: the app reads null.
                    var found = state.Players.FirstOrDefault(p =>
                        string.Equals(p.NickName, name.Trim(), StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(p.Email, name.Trim(), StringComparison.OrdinalIgnoreCase));
                    return found == null || found == player ? Results.Ok() : Results.Ok(PartnerModel(state, found));
                }));

            app.MapPost("/api/players/invite", (InviteModel model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    // No body (null for the app) when the address is not usable.
                    var email = model.Email?.Trim();
                    if (!AccountRoutes.IsEmail(email) || string.Equals(email, player.Email, StringComparison.OrdinalIgnoreCase))
                        return Results.Ok();
                    var invited = state.Players.FirstOrDefault(p => string.Equals(p.Email, email, StringComparison.OrdinalIgnoreCase));
                    if (invited == null)
                    {
                        invited = new Player
                        {
                            Id = state.NextId(),
                            FirstName = string.IsNullOrWhiteSpace(model.FirstName) ? null : model.FirstName.Trim(),
                            NickName = FreeNickName(state, email.Substring(0, email.IndexOf('@'))),
                            Email = email,
                            Confirmed = false,
                            Invited = true,
                        };
                        state.Players.Add(invited);
                    }
                    return Results.Ok(PartnerModel(state, invited));
                }));

            app.MapGet("/api/mailboxer/check/{email}", (string email) => Results.Ok(AccountRoutes.IsEmail(email)));

            app.MapGet("/api/clubs", (ServerState state) => Results.Ok(state.Clubs));

            app.MapPost("/api/push/subscribe", (PushDevice device, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    if (string.IsNullOrEmpty(device.PushToken))
                        return Results.Ok(AccountRoutes.Refused("invaliddevice"));
                    foreach (var other in state.Players)
                        other.PushDevices.RemoveAll(d => d.InstallId == device.InstallId);
                    player.PushDevices.Add(device);
                    return Results.Ok(new { Result = true, ResultMessage = (string)null });
                }));

            app.MapPost("/api/push/unsubscribe", (PushDevice device, HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(player.PushDevices.RemoveAll(d => d.InstallId == device.InstallId) > 0
                    ? new { Result = true, ResultMessage = (string)null }
                    : AccountRoutes.Refused("unknowndevice"))));
        }

        /// <summary>The player's own record: subscription days, bid points, language, club.</summary>
        public static PlayerModel OwnModel(ServerState state, Player player)
        {
            var model = PartnerModel(state, player);
            model.DaysLeft = player.DaysLeft;
            model.TrialEndDate = player.LicenseExpires ?? default(DateTimeOffset);
            model.BidPoints = player.BidPoints;
            model.Language = player.Language;
            // The app is asked to send the store's receipt while the player has no days left but
            // began a subscription purchase (api/Purchase/Raw) that the server never saw paid.
            model.RestoreSubscription = player.DaysLeft == 0
                && state.RawPurchases.Any(r => r.PlayerId == player.Id && StoreRoutes.IsSubscription(state, r.ProductId));
            return model;
        }

        /// <summary>Another player as a partner sees them: names, e-mail, guru level, club.</summary>
        public static PlayerModel PartnerModel(ServerState state, Player player) => new PlayerModel
        {
            PlayerId = player.Id,
            FirstName = player.FirstName,
            LastName = player.LastName,
            NickName = player.NickName,
            PlayerName = player.NickName,
            Email = player.Email,
            ClubId = player.ClubId,
            Club = state.Clubs.FirstOrDefault(c => c.Id == player.ClubId),
            IsInvited = player.Invited,
            GuruLevel = player.GuruLevel,
        };

        /// <summary>The wanted nickname, or with the lowest number after it that nobody has.</summary>
        static string FreeNickName(ServerState state, string wanted)
        {
            var nickName = wanted;
            for (var i = 2; state.Players.Any(p => string.Equals(p.NickName, nickName, StringComparison.OrdinalIgnoreCase)); i++)
                nickName = wanted + i;
            return nickName;
        }
    }
}
