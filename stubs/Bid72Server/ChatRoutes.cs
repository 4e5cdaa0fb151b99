// Stand-in backend: the chat about a board (api/board/{id}/chats, .../chat/send,
// api/boards/{id}/chat/read-all-messages) and the search of the player's finished boards by chat
// text. A message is kept with its sender and time and stays unread for the partner until the
// partner reads all messages of the board.
using System;
using System.Linq;
using Belnolin.Core.Shared.ApiRequests;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public static class ChatRoutes
    {
        /// <summary>The app's MessageModel; MessageType 0 is text.</summary>
        public record MessageAnswer(int MessageId, string Text, string Name, string RecipientName, int CompactBoardId, int BoardNumber,
            DateTime MessageDateTimeUtc, int MessageType, bool IsIncoming, string AttachementUrl);

        public static void Map(WebApplication app)
        {
            app.MapGet("/api/board/{id:int}/chats", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) => Results.Ok(board.Chat.Select(m => new MessageAnswer(
                    m.Id, m.Text,
                    state.FindPlayer(m.SenderId).NickName,
                    state.FindPlayer(board.PartnerOf(m.SenderId)).NickName,
                    board.Id, board.Deal.Number, m.SentOnUtc, 0, m.SenderId != player.Id, null)).ToList())));

            app.MapPost("/api/board/{id:int}/chat/send", (int id, SendMessageModel model, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) =>
                {
                    var message = new ChatLine { Id = state.NextId(), SenderId = player.Id, Text = model.Text ?? "", SentOnUtc = DateTime.UtcNow };
                    board.Chat.Add(message);
                    return Results.Ok(message.Id);
                }));

            app.MapPost("/api/boards/{id:int}/chat/read-all-messages", (int id, HttpContext context, ServerState state) =>
                state.AnswerOnBoard(context, id, (player, board) =>
                {
                    foreach (var message in board.Chat.Where(m => m.SenderId != player.Id && m.ReadOnUtc == null))
                        message.ReadOnUtc = DateTime.UtcNow;
                    return Results.Ok();
                }));

            app.MapGet("/api/boards/finished/search/{text}", (string text, HttpContext context, ServerState state) =>
                state.Answer(context, player => Results.Ok(state.BoardsOf(player)
                    .Where(b => b.IsFinished && b.Chat.Any(m => m.Text.Contains(text, StringComparison.OrdinalIgnoreCase)))
                    .Select(b => b.Id).ToArray())));
        }
    }
}
