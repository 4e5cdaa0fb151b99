// Part of the backend stand-in: the mailbox routes (the player's documents page by page with
// filters, content types, forwarding, marking read), the connection string of the file share,
// and the file share itself: the GET/HEAD requests the Azure file share SDK sends to download a
// document (under /files on this server, or at its root: for a host name rather than an IP
// address the SDK drops the endpoint's path).
using System;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class DocumentRoutes
    {
        const int PageSize = 10;

        public static void Map(WebApplication app)
        {
            app.MapGet("/api/documents", (int page, DateTimeOffset? from, DateTimeOffset? to, bool? unreadOnly, int? contentTypeId, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    // "to" is the last day listed: a date without a time takes in the whole day.
                    var until = to == null ? DateTimeOffset.MaxValue : to.Value.TimeOfDay == TimeSpan.Zero ? to.Value.AddDays(1) : to.Value.AddTicks(1);
                    return Results.Ok(state.DocumentsOf(player)
                        .Where(d => (from == null || d.Created >= from) && d.Created < until)
                        .Where(d => unreadOnly != true || !d.Read)
                        .Where(d => contentTypeId == null || d.ContentTypeId == contentTypeId)
                        .OrderByDescending(d => d.Created)
                        .Skip(Math.Max(page, 0) * PageSize).Take(PageSize)
                        .Select(state.DtoOf)
                        .ToList());
                }));

            app.MapGet("/api/documents/content-types", (ServerState state) => Results.Ok(state.ContentTypes));

            app.MapPost("/api/documents/{documentId:int}/forward", (int documentId, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    if (!state.DocumentsOf(player).Any(d => d.Id == documentId))
                        return Results.Ok(AccountRoutes.Refused("unknowndocument"));
                    state.SentMails.Add(new ServerState.SentMail(player.Email, documentId, DateTimeOffset.UtcNow));
                    return Results.Ok(new { Result = true, ResultMessage = (string)null });
                }));

            app.MapPost("/api/documents/{documentId:int}/read", (int documentId, HttpContext context, ServerState state) =>
                state.Answer(context, player =>
                {
                    var document = state.DocumentsOf(player).FirstOrDefault(d => d.Id == documentId);
                    if (document == null)
                        return Results.Ok(false);
                    document.Read = true;
                    return Results.Ok(true);
                }));

            // The share is this server itself, at the address the app reached it by.
            app.MapGet("/api/documents/connection-string", (HttpContext context, ServerState state) =>
                state.Answer(context, _ =>
                {
                    var key = Convert.ToBase64String(Encoding.ASCII.GetBytes("stand-in file share key"));
                    return Results.Ok($"DefaultEndpointsProtocol=http;AccountName=standin;AccountKey={key};FileEndpoint=http://{context.Request.Host}/files");
                }));

            // A download with the Azure file share SDK: HEAD for the file's properties (length, ETag),
            // then GET with x-ms-range for each part it reads.
            Delegate download = (string share, string folder, string fileName, HttpContext context, ServerState state) =>
            {
                ServerState.PlayerDocument document;
                lock (state)
                    document = state.Documents.FirstOrDefault(d => share == ServerState.DocumentShare && d.Folder == folder && d.FileName == fileName);
                if (document == null)
                    return Results.NotFound();
                var bytes = ServerState.Pdf(document.Title);
                var headers = context.Response.Headers;
                headers["x-ms-type"] = "File";
                headers["x-ms-version"] = context.Request.Headers["x-ms-version"];
                headers["ETag"] = $"\"0x{document.Created.UtcTicks:X}\"";
                headers["Last-Modified"] = document.Created.ToString("R");
                headers["Accept-Ranges"] = "bytes";
                // A range asked for (x-ms-range or Range, "bytes=first-last") is answered 206 with its part.
                var range = context.Request.Headers["x-ms-range"].FirstOrDefault() ?? context.Request.Headers.Range.FirstOrDefault();
                var first = 0L;
                var last = bytes.Length - 1L;
                if (range != null && range.StartsWith("bytes="))
                {
                    var parts = range.Substring(6).Split('-');
                    first = long.Parse(parts[0]);
                    if (parts.Length > 1 && parts[1].Length > 0)
                        last = Math.Min(long.Parse(parts[1]), last);
                    if (first > last)
                        return Results.StatusCode(StatusCodes.Status416RangeNotSatisfiable);
                    headers["Content-Range"] = $"bytes {first}-{last}/{bytes.Length}";
                    context.Response.StatusCode = StatusCodes.Status206PartialContent;
                }
                if (HttpMethods.IsHead(context.Request.Method))
                {
                    context.Response.ContentLength = bytes.Length;
                    context.Response.ContentType = "application/pdf";
                    return Results.Empty;
                }
                return Results.Bytes(bytes[(int)first..(int)(last + 1)], "application/pdf");
            };
            app.MapMethods("/files/{share}/{folder}/{fileName}", new[] { "GET", "HEAD" }, download);
            app.MapMethods("/{share}/{folder}/{fileName}", new[] { "GET", "HEAD" }, download);
        }
    }
}
