// Part of the backend stand-in: the version routes (the verdict on the app's version, linking an
// app install to the player, the welcome image).
using System;
using Belnolin.Core.Shared.ApiResponses;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Bid72Server
{
    public static class VersionRoutes
    {
        public static void Map(WebApplication app)
        {
            // The app sends no version: every app gets the verdict the server is set to.
            app.MapGet("/api/version", (ServerState state) =>
                Results.Ok(new AppVersionResponse { VersionAction = state.VersionAction }));

            app.MapPost("/api/version/UpdateVersion", ([FromBody] Guid installId, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    player.InstallIds.Add(installId);
                    return Results.Ok();
                }));

            // No welcome image: an empty answer, which the app reads as null and goes on to MainPage.
            app.MapGet("/api/version/GetImageUrl", () => Results.Ok());
        }
    }
}
