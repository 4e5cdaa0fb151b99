// Stand-in backend: the account routes (log in, register, reset password) of the support library.
// Answers as Xamarin_Support/ROUTES.md describes; refusals come as 200 with their code.
using System;
using System.Linq;
using System.Net.Mail;
using Belnolin.Core.Shared.ApiRequests;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class AccountRoutes
    {
        public record LoginModel(string Login, string Password);

        public record ResetModel(string Login);

        public static void Map(WebApplication app)
        {
            app.MapPost("/api/account/login", (LoginModel model, ServerState state) =>
            {
                lock (state)
                {
                    var login = model.Login?.Trim() ?? "";
                    var byEmail = login.Contains('@');
                    var player = state.Players.FirstOrDefault(p => byEmail
                        ? string.Equals(p.Email, login, StringComparison.OrdinalIgnoreCase)
                        : string.Equals(p.NickName, login, StringComparison.OrdinalIgnoreCase));
                    if (player == null)
                        return Results.Ok(new { IsValid = false, ErrorMessage = byEmail ? "unknownusername" : "unknownnickname" });
                    if (!player.Confirmed)
                        return Results.Ok(new { IsValid = false, ErrorMessage = "notconfirmed" });
                    if (player.Password != model.Password)
                        return Results.Ok(new { IsValid = false, ErrorMessage = "unknownpassword" });
                    var token = Guid.NewGuid().ToString("N");
                    player.Tokens.Add(token);
                    return Results.Ok(new { IsValid = true, ErrorMessage = (string)null, Token = token, PlayerId = player.Id });
                }
            });

            app.MapPost("/api/account/register", (RegisterModel model, ServerState state) =>
            {
                lock (state)
                {
                    if (!IsEmail(model.Email))
                        return Results.Ok(Refused("invalidemail"));
                    if (state.Players.Any(p => string.Equals(p.Email, model.Email.Trim(), StringComparison.OrdinalIgnoreCase)))
                        return Results.Ok(Refused("duplicateusername"));
                    if (string.IsNullOrWhiteSpace(model.NickName) || string.IsNullOrEmpty(model.Password) || !model.TermsAccepted)
                        return Results.Ok(Refused("invalidregistration"));
                    if (state.Players.Any(p => string.Equals(p.NickName, model.NickName.Trim(), StringComparison.OrdinalIgnoreCase)))
                        return Results.Ok(Refused("duplicatenickname"));
                    state.Players.Add(new Player
                    {
                        Id = state.NextId(),
                        FirstName = model.FirstName,
                        LastName = model.LastName,
                        NickName = model.NickName.Trim(),
                        Email = model.Email.Trim(),
                        Password = model.Password,
                        NewsLetterAccepted = model.NewsLetterAccepted,
                    });
                    return Results.Ok(new { Result = true, ResultMessage = (string)null });
                }
            });

            app.MapPost("/api/account/resetpassword", (ResetModel model, ServerState state) =>
            {
                lock (state)
                {
                    var login = model.Login?.Trim() ?? "";
                    var player = state.Players.FirstOrDefault(p =>
                        string.Equals(p.Email, login, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(p.NickName, login, StringComparison.OrdinalIgnoreCase));
                    return Results.Ok(player == null
                        ? Refused("No player is known by " + login + ".")
                        : new { Result = true, ResultMessage = (string)null });
                }
            });
        }

        public static object Refused(string code) => new { Result = false, ResultMessage = code };

        public static bool IsEmail(string text) => !string.IsNullOrWhiteSpace(text) && MailAddress.TryCreate(text.Trim(), out var address) && address.Host.Contains('.');
    }
}
