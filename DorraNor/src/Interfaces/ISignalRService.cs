using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.AspNetCore.Http.Connections;
using DorraNor.Models;

namespace DorraNor.Interfaces
{
    public interface ISignalRService
    {
        Task Connect();

        Task Disconnect();

        /// <summary>
        /// The target room is given by an int, not a string.
        /// </summary>
        Task Send(ChatMessage message, int roomName);

        event EventHandler<ChatMessage> OnMessageReceived;
    }
}
