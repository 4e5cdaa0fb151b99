// Part of the backend stand-in: the store routes (product ids on sale per platform, recording
// purchase attempts). Nothing here grants subscription days or bid points.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Belnolin.Core.Shared.ApiRequests;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class StoreRoutes
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/api/Subscriptions", (int platform, ServerState state) => Results.Ok(ProductIds(state, "subscriptions", platform)));

            app.MapGet("/api/Products", (int platform, ServerState state) => Results.Ok(ProductIds(state, "products", platform)));

            app.MapPost("/api/Purchase/Raw", (RawPurchaseModel model, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    state.RawPurchases.Add(new RawPurchaseModel { PlayerId = player.Id, ProductId = model.ProductId, Platform = model.Platform });
                    return Results.Ok();
                }));
        }

        /// <summary>True when seed.json sells the product id as a subscription on some platform.</summary>
        public static bool IsSubscription(ServerState state, string productId) =>
            new[] { 1, 2 }.Any(platform => ProductIds(state, "subscriptions", platform).Contains(productId));

        /// <summary>The ids seed.json lists for the platform (1 Android, 2 others); none for another platform.</summary>
        static List<string> ProductIds(ServerState state, string kind, int platform) =>
            state.Seed[kind]?[platform.ToString()]?.Deserialize<List<string>>() ?? new List<string>();
    }
}
