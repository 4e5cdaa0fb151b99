/*
 * Declares chat operations keyed by int ids: loading MessageModel lists, creating a message that
 * yields an int, and a bulk read action per board.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin_Support.Models;
using DorraNor.Models;
using DorraNor.DTOs;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;

namespace DorraNor.Interfaces
{
    public interface IChatService
    {
        Task<List<MessageModel>> GetChats(int actualAuctionId);
        Task<int> CreateChatAsync(MessageModel message);
        Task ReadAllMessages(int boardId);
    }
}
