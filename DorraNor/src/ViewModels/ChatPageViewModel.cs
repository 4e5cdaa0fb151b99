/*
 * View model for one board's chat between the current player and that board's partner.
 * OnNavigatedTo subscribes to the SignalR service's message event, reads the board from the
 * "Board" parameter, builds the title, loads stored messages, marks them read and records the open
 * board in App's static fields; OnNavigatedFrom unsubscribes again. Send stores a message through
 * the chat service, appends it locally, then pushes a SignalR notice holding just the board id to
 * the partner, whose OnMessageReceived fetches the new incoming messages itself. Loading, sending
 * and receiving all add to the same ChatItems list, and the loading paths skip MessageIds already
 * listed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DorraNor.DAL.Repositories;
using DorraNor.Events;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin_Support.Events;

namespace DorraNor.ViewModels
{
    public class ChatPageViewModel : BindableBase, INavigationAware, Prism.AppModel.IApplicationLifecycleAware
    {
        private string chatTitle = "";
        private readonly IEventAggregator _eventAggregator;
        private readonly IChatService _chatService;
        private readonly ISignalRService _signalRService;
        private readonly IBid72Service _bidService;
        private readonly IFinishedBoardRepository _finishedBoardRepository;
        private bool isBusy;

        public string ChatTitle
        {
            get => chatTitle;
            set
            {
                // Ordinal comparison, so only an exact character change raises a notification.
                if (string.Equals(chatTitle, value, StringComparison.Ordinal)) return;
                chatTitle = value;
                RaisePropertyChanged(nameof(ChatTitle));
            }
        }

        private ObservableCollection<MessageModel> chatItems = new ObservableCollection<MessageModel>();

        /// <summary>
        /// Messages are added into this existing collection rather than replacing it, so the view
        /// receives each addition separately.
        /// </summary>
        public ObservableCollection<MessageModel> ChatItems
        {
            get => chatItems;
            set
            {
                if (Equals(chatItems, value)) return;
                chatItems = value;
                RaisePropertyChanged(nameof(ChatItems));
            }
        }

        private string _outgoingText = string.Empty;

        public string OutGoingText
        {
            get => _outgoingText;
            set
            {
                if (string.Equals(_outgoingText, value, StringComparison.Ordinal)) return;

                // SetProperty notifies first; the next line then refreshes the send button, whose
                // enabled state depends on this text.
                SetProperty(ref _outgoingText, value);
                SendCommand.RaiseCanExecuteChanged();
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value) return;
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private BoardViewModel auctionModelItem;

        public BoardViewModel AuctionModelItem
        {
            get => auctionModelItem;
            set
            {
                if (Equals(auctionModelItem, value)) return;
                auctionModelItem = value;
                RaisePropertyChanged(nameof(AuctionModelItem));
            }
        }

        /// <summary>
        /// Part of SendCommand's can-execute; Send clears it for the duration of one send so a
        /// second tap cannot start another send before the first finishes or fails.
        /// </summary>
        private bool _createChatEnabled = true;

        public bool CreateChatEnabled
        {
            get => _createChatEnabled;
            set
            {
                if (_createChatEnabled == value) return;

                SetProperty(ref _createChatEnabled, value);
                SendCommand.RaiseCanExecuteChanged();
            }
        }

        private DelegateCommand sendCommand;

        public DelegateCommand SendCommand
        {
            get => sendCommand;
            set
            {
                if (Equals(sendCommand, value)) return;
                sendCommand = value;
                RaisePropertyChanged(nameof(SendCommand));
            }
        }

        public ChatPageViewModel(IEventAggregator eventAggregator, IChatService chatService, ISignalRService signalRService, IBid72Service bid72Service, IFinishedBoardRepository finishedBoardRepository)
        {
            _eventAggregator = eventAggregator;
            _chatService = chatService;
            _signalRService = signalRService;
            _bidService = bid72Service;
            _finishedBoardRepository = finishedBoardRepository;
            // Send is enabled only for non-blank text while no send is running: "hi" enables it,
            // while "" or "   " leaves it disabled.
            SendCommand = new DelegateCommand(Send, () => !string.IsNullOrEmpty(OutGoingText) && !string.IsNullOrWhiteSpace(OutGoingText) && CreateChatEnabled);

            ChatItems = new ObservableCollection<MessageModel>();
        }

        /// <summary>
        /// After the app resumes, adds any messages stored meanwhile for the open board and then
        /// asks the view to scroll to the newest one.
        /// </summary>
        public async void OnResume()
        {
            if (AuctionModelItem != null)
            {
                await GetAllChats(AuctionModelItem.BoardId).ContinueWith(taskGet =>
                {
                    _eventAggregator.GetEvent<ScrollToBottomEvent>().Publish("");
                });
            }
        }

        public void OnSleep()
        {
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Hands the board back to the page being navigated to, so it can pick up flags such as
            // NewChat and ActiveChat changed here.
            parameters.Add("AuctionModelItem", AuctionModelItem);

            // Detaches the handler so incoming chat notices stop updating this view model once the
            // page is left.
            _signalRService.OnMessageReceived -= OnMessageReceived;
        }
        
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            _signalRService.OnMessageReceived += OnMessageReceived;

            if (parameters != null)
            {
                if (parameters.Count > 0)
                {
                    if (parameters["Board"] != null)
                    {
                        AuctionModelItem = (BoardViewModel)parameters["Board"];
                        // The partner is resolved relative to the current player's id, so each
                        // side sees the other's name.
                        var friendName = AuctionModelItem.GetPartnerName(App.CurrentPlayer.PlayerId);
                        // An empty partner name falls back to the localized "Unknown".
                        if (string.IsNullOrEmpty(friendName))
                            friendName = LocalizationResourceManager.Instance["Unknown"];
                        ChatTitle = AuctionModelItem.BoardTitle + " - " + friendName;

                        // The scroll request is published only after every fetched message has
                        // been added.
                        await GetAllChats(AuctionModelItem.BoardId).ContinueWith(taskGet =>
                        {
                            _eventAggregator.GetEvent<ScrollToBottomEvent>().Publish("");
                        });

                        // Clears the board's new-chat flag because its messages are now on screen.
                        AuctionModelItem.NewChat = false;
                    }
                }
            }

            // Marks the board's messages read and records it as observed, so notices for the open
            // board are not treated as unread.
            await _chatService.ReadAllMessages(AuctionModelItem.BoardId);
            await _finishedBoardRepository.ObserveBoard(AuctionModelItem.BoardId, false);

            // These static fields let other code know which board is open;
            // ForceFinishedBoardUpdate is set true on every visit.
            App.ActiveBoardNumber = AuctionModelItem.BoardNumber;
            App.ActiveBoardId = AuctionModelItem.BoardId;
            App.ForceFinishedBoardUpdate = true;
        }

        /// <summary>
        /// Adds only incoming messages whose MessageId is not already listed. They are appended
        /// oldest first: with new messages at 10:01 and 10:02, the 10:02 one ends up last.
        /// </summary>
        private async System.Threading.Tasks.Task GetNewChats(int actualAuctionId)
        {
            var newestChats = await _chatService.GetChats(actualAuctionId);
            // Outgoing messages are excluded because Send has already appended the current
            // player's own messages locally.
            var newest = newestChats.Where(n => n.IsIncoming).ToList()
                .Where(p => ChatItems.All((p2) => p2.MessageId != p.MessageId)).OrderBy(t => t.MessageDateTimeUtc);
            foreach (var item in newest)
                ChatItems.Add(item);
        }

        /// <summary>
        /// Loads the board's messages in both directions, in the order the service returns them,
        /// adding only MessageIds not yet listed; calling it again, as OnResume does, adds only the
        /// missing ones, and a null result leaves the list unchanged.
        /// </summary>
        private async System.Threading.Tasks.Task GetAllChats(int actualAuctionId)
        {
            var allChats = await _chatService.GetChats(actualAuctionId);

            if (allChats == null)
                return;

            var newest = allChats.Where(p => ChatItems.All((p2) => p2.MessageId != p.MessageId));
            foreach (var item in newest)
                ChatItems.Add(item);
        }

        /// <summary>
        /// Order matters: the id returned by CreateChatAsync is set before the message is appended,
        /// so later fetches recognise it as already listed. If CreateChatAsync throws, nothing is
        /// appended; if the SignalR send throws, the message is already in the list.
        /// </summary>
        private async void Send()
        {
            try
            {
                CreateChatEnabled = false;
                IsBusy = true;
                var message = new MessageModel
                {
                    Text = OutGoingText,
                    IsIncoming = false,
                    MessageDateTimeUtc = DateTime.UtcNow,
                    CompactBoardId = AuctionModelItem.BoardId,
                    BoardNumber = AuctionModelItem.BoardNumber
                };
                var createdChatId = await _chatService.CreateChatAsync(message);
                message.MessageId = createdChatId;
                ChatItems.Add(message);

                _eventAggregator.GetEvent<ScrollToBottomEvent>().Publish("");

                // The notice carries only its type and the board id, not the text; the receiver
                // reloads the messages through the chat service.
                var webMessage = new ChatMessage
                {
                    WebSocketMessageType = WebSocketMessageType.Chat,
                    BoardId = AuctionModelItem.BoardId.ToString()
                };

                var recipientUserId = AuctionModelItem.GetPartnerId(App.CurrentPlayer.PlayerId);
                await _signalRService.Send(webMessage, recipientUserId);
                // Clearing the text through the property also disables SendCommand again via its
                // setter.
                OutGoingText = string.Empty;
                IsBusy = false;
                CreateChatEnabled = true;
                AuctionModelItem.ActiveChat = true;
            }
            catch (Exception ex)
            {
                // The text stays in the box, and sending is offered again.
                Crashes.TrackError(ex);
                IsBusy = false;
                CreateChatEnabled = true;
            }
        }

        /// <summary>
        /// Only chat notices for the board shown here are handled; the board id arrives as a string
        /// and is parsed with int.Parse, which throws on non-numeric text.
        /// </summary>
        private async void OnMessageReceived(object sender, ChatMessage message)
        {
            if (message.WebSocketMessageType == WebSocketMessageType.Chat)
            {
                var boardId = int.Parse(message.BoardId);
                if (boardId == AuctionModelItem.BoardId)
                {
                    AuctionModelItem.ActiveChat = true;
                    await GetNewChats(boardId).ContinueWith(taskGet =>
                    {
                        _eventAggregator.GetEvent<ScrollToBottomEvent>().Publish("");
                    });
                    
                    // The user is viewing this chat, so the newly arrived messages are marked read
                    // straight away.
                    await _chatService.ReadAllMessages(AuctionModelItem.BoardId);

                    // ObserveFinishedBoardAsync is called only for boards whose FinishedAuction
                    // flag is set.
                    if (AuctionModelItem.FinishedAuction)
                    {
                        await _bidService.ObserveFinishedBoardAsync(AuctionModelItem.BoardId);
                    }

                    AuctionModelItem.NewChat = false;
                }
            }
        }
    }
}
