using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DorraNor.Interfaces;
using DorraNor.Models;
using Microsoft.AppCenter.Crashes;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;

namespace DorraNor.Services
{
    /// <summary>
    /// Live updates over the backend's SignalR hub at "hubs/chat" under the backend address. A
    /// message tells the partner which board changed (a call or a chat); the partner's app then
    /// reloads that board. The connection carries the stored login token.
    /// </summary>
    public class SignalRService : ISignalRService
    {
        /// <summary>
        /// Hub path relative to IConfiguration.BackendUrl.
        /// </summary>
        private const string HubPath = "hubs/chat";

        /// <summary>
        /// Server-to-client method: one ChatMessage argument.
        /// </summary>
        private const string ReceiveMessageMethod = "ReceiveMessage";

        /// <summary>
        /// Client-to-server method: the ChatMessage and the id of the player to deliver it to.
        /// </summary>
        private const string SendMessageMethod = "SendMessage";

        private readonly IConfiguration _configuration;
        private readonly ISecureStorageService _secureStorageService;

        /// <summary>
        /// One caller at a time may build, start or stop the connection.
        /// </summary>
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);

        private HubConnection _connection;
        private string _connectionUrl;

        public event EventHandler<ChatMessage> OnMessageReceived;

        public SignalRService(IConfiguration configuration, ISecureStorageService secureStorageService)
        {
            _configuration = configuration;
            _secureStorageService = secureStorageService;
        }

        /// <summary>
        /// Starts the connection, which then reconnects by itself when it drops. Nothing happens
        /// while it is already connected or reconnecting, or when nobody is logged in. If the hub
        /// cannot be reached the failure is tracked and the app goes on; Send tries again.
        /// </summary>
        public async Task Connect()
        {
            await _gate.WaitAsync();
            try
            {
                await ConnectCoreAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, Properties());
            }
            finally
            {
                _gate.Release();
            }
        }

        /// <summary>
        /// Stops and drops the connection, so the next Connect builds a new one with the token and
        /// backend address of that moment. A failing stop is tracked and does not stop the caller's
        /// log out.
        /// </summary>
        public async Task Disconnect()
        {
            await _gate.WaitAsync();
            try
            {
                await DropConnectionAsync();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, Properties());
            }
            finally
            {
                _gate.Release();
            }
        }

        /// <summary>
        /// Tells the partner, by player id, that the board in message changed.
        /// Without a connection one attempt to connect is made first. A message that cannot be
        /// delivered is tracked and not retried: the partner sees the change on the next refresh.
        /// </summary>
        public async Task Send(ChatMessage message, int partnerId)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            HubConnection connection;

            await _gate.WaitAsync();
            try
            {
                if (_connection == null || _connection.State == HubConnectionState.Disconnected)
                {
                    await ConnectCoreAsync();
                }

                connection = _connection;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, Properties(message, partnerId));
                return;
            }
            finally
            {
                _gate.Release();
            }

            if (connection == null || connection.State != HubConnectionState.Connected)
            {
                Crashes.TrackError(new InvalidOperationException("The live update was not sent: the hub is not connected."), Properties(message, partnerId));
                return;
            }

            try
            {
                await connection.InvokeAsync(SendMessageMethod, message, partnerId);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, Properties(message, partnerId));
            }
        }

        /// <summary>
        /// Caller holds the gate.
        /// </summary>
        private async Task ConnectCoreAsync()
        {
            var credentials = await _secureStorageService.GetCredentialsAsync();
            if (string.IsNullOrEmpty(credentials?.Token))
            {
                return;
            }

            var url = BuildHubUrl();

            // A connection to another backend (the environment was switched) is replaced.
            if (_connection != null && !string.Equals(_connectionUrl, url, StringComparison.Ordinal))
            {
                await DropConnectionAsync();
            }

            if (_connection == null)
            {
                _connection = BuildConnection(url);
                _connectionUrl = url;
            }

            if (_connection.State == HubConnectionState.Disconnected)
            {
                await _connection.StartAsync();
            }
        }

        private HubConnection BuildConnection(string url)
        {
            var connection = new HubConnectionBuilder()
                .WithUrl(url, options =>
                {
                    // Read on every (re)connect, so a new login's token is used.
                    options.AccessTokenProvider = async () =>
                        (await _secureStorageService.GetCredentialsAsync())?.Token;
                })
                .WithAutomaticReconnect()
                .Build();

            connection.On<ChatMessage>(ReceiveMessageMethod, message =>
            {
                if (message == null)
                {
                    return;
                }

                // Handlers update bound properties and collections, so they run on the UI thread.
                Device.BeginInvokeOnMainThread(() => OnMessageReceived?.Invoke(this, message));
            });

            return connection;
        }

        /// <summary>
        /// Caller holds the gate.
        /// </summary>
        private async Task DropConnectionAsync()
        {
            var connection = _connection;
            _connection = null;
            _connectionUrl = null;

            if (connection == null)
            {
                return;
            }

            try
            {
                await connection.StopAsync();
            }
            finally
            {
                await connection.DisposeAsync();
            }
        }

        /// <summary>
        /// BackendUrl with or without a trailing slash gives the same address:
        /// "http://host:5000" and "http://host:5000/" both give "http://host:5000/hubs/chat".
        /// </summary>
        private string BuildHubUrl()
        {
            var backendUrl = _configuration.BackendUrl;
            if (string.IsNullOrWhiteSpace(backendUrl))
            {
                throw new InvalidOperationException("No backend address is configured.");
            }

            var baseUri = new Uri(backendUrl.EndsWith("/") ? backendUrl : backendUrl + "/", UriKind.Absolute);
            return new Uri(baseUri, HubPath).ToString();
        }

        private static Dictionary<string, string> Properties(ChatMessage message = null, int? partnerId = null)
        {
            var properties = new Dictionary<string, string>
            {
                { "PlayerId", App.CurrentPlayer?.PlayerId.ToString() }
            };
            if (message != null)
            {
                properties.Add("BoardId", message.BoardId);
                properties.Add("MessageType", message.WebSocketMessageType.ToString());
            }
            if (partnerId != null)
            {
                properties.Add("PartnerId", partnerId.ToString());
            }
            return properties;
        }
    }
}
