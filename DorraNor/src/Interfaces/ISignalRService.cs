/*
 * Declares a chat connection contract: open and close a connection, send a ChatMessage to a
 * partner by id, and raise an event for each incoming message.
 */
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

        Task Send(ChatMessage message, int partnerId);

        event EventHandler<ChatMessage> OnMessageReceived;
    }
}
