// Stand-in for the app's backend (HTTP API, SignalR hub, file share download): a plain in-memory
// ASP.NET Core server on this machine. Run it with `dotnet run --project stubs/Bid72Server [url]`
// (default http://localhost:5000; `--version-action Name` after it sets what api/version answers);
// tests start it in-process with BackendServer.StartAsync.
using System;
using System.Linq;
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiResponses;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Bid72Server
{
    public static class BackendServer
    {
        public const string DefaultUrl = "http://localhost:5000";

        public static async Task Main(string[] args)
        {
            // [url] [--version-action Ok|UpdateWarning|ForceUpdate]
            var state = new ServerState();
            var at = Array.IndexOf(args, "--version-action");
            if (at >= 0 && at + 1 < args.Length)
                state.VersionAction = Enum.Parse<VersionAction>(args[at + 1], true);
            var url = args.Length > 0 && !args[0].StartsWith("--") ? args[0] : DefaultUrl;
            var app = Build(url, state);
            await app.RunAsync();
        }

        /// <summary>
        /// Starts a server on a free port of 127.0.0.1; its address is app.Urls.First().
        /// </summary>
        public static async Task<WebApplication> StartAsync(ServerState state)
        {
            var app = Build("http://127.0.0.1:0", state);
            await app.StartAsync();
            return app;
        }

        static WebApplication Build(string url, ServerState state)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton(state);
            builder.Services.AddSignalR();
            var app = builder.Build();
            state.Hub = app.Services.GetRequiredService<Microsoft.AspNetCore.SignalR.IHubContext<ChatHub>>();
            app.MapHub<ChatHub>("/hubs/chat");
            AccountRoutes.Map(app);
            BoardCreatorRoutes.Map(app);
            BoardRoutes.Map(app);
            ChatRoutes.Map(app);
            PartnerRoutes.Map(app);
            PlayerRoutes.Map(app);
            VersionRoutes.Map(app);
            StoreRoutes.Map(app);
            TopicRoutes.Map(app);
            DocumentRoutes.Map(app);
            return app;
        }
    }
}
