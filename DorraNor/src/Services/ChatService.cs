/*
 * Handles a board's chat through the injected IHttpService: loading its messages, posting a new
 * one and marking all as read. The two chat routes use api/board/, while the read-all route uses
 * api/boards/.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiRequests;
using DorraNor.Interfaces;
using DorraNor.Models;
using Xamarin_Support.Interfaces;

namespace DorraNor.Services
{
    public class ChatService : IChatService
    {
        
        private readonly IHttpService _httpService;

	    public ChatService (IHttpService httpService)
        {
            _httpService = httpService;
        }

        public async Task<List<MessageModel>> GetChats(int boardId)
        {
            return await _httpService.GetAsync<List<MessageModel>>($"api/board/{boardId}/chats");
        }

        public Task<int> CreateChatAsync(MessageModel message)
        {
            // Only the text goes into the body; the board id is taken from the message for the
            // route, and the int reply is returned.
            var chatModel = new { message.Text };
            return _httpService.PostAsync<int>($"api/board/{message.CompactBoardId}/chat/send", chatModel);
        }

        public Task ReadAllMessages(int boardId)
        {
            return _httpService.PostAsync($"api/boards/{boardId}/chat/read-all-messages");
        }
    }
}
