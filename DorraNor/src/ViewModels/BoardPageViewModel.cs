/*
 * Drives a page that pages through a list of boards (BoardViewModel items) and keeps one of them
 * displayed, together with the page-level title, chat icon, explanation slide and busy flag.
 * OnNavigatedTo builds the Auctions list from navigation parameters and loads the starting board
 * from _bid72Service. For a list of ids it also starts a background task that initializes
 * neighbouring boards, which the Next and Previous commands await before they move the index with
 * wrap-around and load the target board. While the page is shown it reacts to SignalR bid and chat
 * messages and to a MessagingCenter request that creates new boards with the current partner;
 * OnNavigatedFrom removes both subscriptions and clears App's active-board state. Command
 * properties build a new Command on every read, so setters raise their names to make bindings
 * re-read them and re-check CanExecute against IsBusy and the current board.
 */
using AutoMapper;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using DorraNor.BoardsCreation;
using DorraNor.DAL.Repositories;
using DorraNor.DTOs;
using DorraNor.Enums;
using DorraNor.Events;
using DorraNor.Extensions;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using Microsoft.AppCenter.Crashes;
using PanCardView.Enums;
using Prism.AppModel;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin_Support.Events;
using Xamarin_Support.Events.Dto;
using MessagingCenterEvents = Xamarin_Support.Enums.MessagingCenterEvents;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// The same instance is passed as `this` into every BoardViewModel it creates. INavigationAware
    /// supplies page entry and exit, and IApplicationLifecycleAware supplies resume.
    /// </summary>
    public class BoardPageViewModel : BindableBase, INavigationAware, IApplicationLifecycleAware
    {
        /// <summary>
        /// Starts as an empty collection rather than null. Before any list is built, the
        /// AuctionModelItem lookup in OnNavigatedTo and the search in OnMessageReceived therefore
        /// find nothing instead of failing.
        /// </summary>
        private ObservableCollection<BoardViewModel> _auctions = new ObservableCollection<BoardViewModel>();
        private BoardViewModel _displayingBoard;
        private int _displayingBoardIndex;
        private string _boardTitle;
        private string _chatIcon;
        private bool _showRanking;
        private bool _showExplanation;
        private string _rankingTitle;
        private string _explanation;
        /// <summary>
        /// Starts true, so every busy-gated command stays disabled until the finally block in
        /// OnNavigatedTo clears it.
        /// </summary>
        private bool _isBusy = true;
        private readonly IEventAggregator _eventAggregator;
        private readonly IBid72Service _bid72Service;
        private readonly ISignalRService _signalRService;
        /// <summary>
        /// Set only on the BoardIds path of OnNavigatedTo. NextBoardCommand and
        /// PreviousBoardCommand await it while it is unfinished, so they never change the index
        /// while the neighbouring boards are still being initialized.
        /// </summary>
        private Task _boardInitializationTask;
        private readonly ITopicService _topicService;
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IFinishedBoardRepository _finishedBoardRepository;
        private readonly ISubscriptionService _subscriptionService;
        private readonly BoardsCreationMethod _boardsCreator;
        /// <summary>
        /// Consumed only by CreateNewGameWithAsync(true), which converts it into an active board,
        /// appends it to Auctions and resets it to null.
        /// </summary>
        private NewBoardResponse _newBoard;
        private int _unreadChatsCount;
        private bool _isFinishedAuctionsDisplay;

        public ObservableCollection<BoardViewModel> Auctions
        {
            get => _auctions;
            set
            {
                // Equals on a collection compares references. Assigning a new collection always
                // notifies, even when it holds the same boards.
                if (Equals(_auctions, value))
                {
                    return;
                }

                _auctions = value;
                // A new collection can have a different Count, so the navigation flags and the
                // commands that index into Auctions are re-raised along with Auctions itself.
                OnPropertyChanged(nameof(HasPreviousBoard));
                OnPropertyChanged(nameof(HasNextBoard));
                OnPropertyChanged(nameof(ToggleNotesCommand));
                OnPropertyChanged(nameof(HideCurrentBoardCommand));
                OnPropertyChanged(nameof(Auctions));
            }
        }

        public BoardViewModel DisplayingBoard
        {
            get => _displayingBoard;
            set
            {
                if (Equals(_displayingBoard, value))
                {
                    return;
                }

                _displayingBoard = value;
                OnPropertyChanged(nameof(HideCurrentBoardCommand));
                OnPropertyChanged(nameof(DisplayingBoard));
            }
        }

        /// <summary>
        /// Index into Auctions of the board being shown. Setting it does not change
        /// DisplayingBoard; UpdateCurrentAuctionInfoAsync does that, using this index or an
        /// explicit one.
        /// </summary>
        public int CurrentBoardIndex
        {
            get => _displayingBoardIndex;
            set
            {
                if (_displayingBoardIndex == value)
                {
                    return;
                }

                _displayingBoardIndex = value;
                // HasPreviousBoard and HasNextBoard are computed from this index, so they are
                // re-raised whenever it moves.
                OnPropertyChanged(nameof(HasPreviousBoard));
                OnPropertyChanged(nameof(HasNextBoard));
                OnPropertyChanged(nameof(ToggleNotesCommand));
                OnPropertyChanged(nameof(CurrentBoardIndex));
            }
        }

        public string BoardTitle
        {
            get => _boardTitle;
            set
            {
                if (string.Equals(_boardTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _boardTitle = value;
                OnPropertyChanged(nameof(BoardTitle));
            }
        }

        public string ChatIcon
        {
            get => _chatIcon;
            set
            {
                if (string.Equals(_chatIcon, value, StringComparison.Ordinal))
                {
                    return;
                }

                _chatIcon = value;
                OnPropertyChanged(nameof(ChatIcon));
            }
        }

        public bool ShowRanking
        {
            get => _showRanking;
            set
            {
                if (_showRanking == value)
                {
                    return;
                }

                _showRanking = value;
                OnPropertyChanged(nameof(ShowRanking));
            }
        }

        public bool ShowExplanation
        {
            get => _showExplanation;
            set
            {
                if (_showExplanation == value)
                {
                    return;
                }

                _showExplanation = value;
                OnPropertyChanged(nameof(ShowExplanation));
            }
        }

        public string RankingTitle
        {
            get => _rankingTitle;
            set
            {
                if (string.Equals(_rankingTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _rankingTitle = value;
                OnPropertyChanged(nameof(RankingTitle));
            }
        }

        public string Explanation
        {
            get => _explanation;
            set
            {
                if (string.Equals(_explanation, value, StringComparison.Ordinal))
                {
                    return;
                }

                _explanation = value;
                OnPropertyChanged(nameof(Explanation));
            }
        }

        /// <summary>
        /// Raising each gated command's name makes the binding fetch a fresh Command, whose
        /// CanExecute then sees the new IsBusy value. This is how the buttons are disabled during
        /// loads.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                OnPropertyChanged(nameof(NextBoardCommand));
                OnPropertyChanged(nameof(PreviousBoardCommand));
                OnPropertyChanged(nameof(HideCurrentBoardCommand));
                OnPropertyChanged(nameof(CreateNewGameWithCommand));
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public NewBoardResponse NewBoard
        {
            get => _newBoard;
            set
            {
                if (Equals(_newBoard, value))
                {
                    return;
                }

                _newBoard = value;
                OnPropertyChanged(nameof(NewBoard));
            }
        }

        public int NumberOfUnreadChats
        {
            get => _unreadChatsCount;
            set
            {
                if (_unreadChatsCount == value)
                {
                    return;
                }

                _unreadChatsCount = value;
                OnPropertyChanged(nameof(NumberOfUnreadChats));
            }
        }

        public bool IsFinishedAuctionsDisplay
        {
            get => _isFinishedAuctionsDisplay;
            set
            {
                if (_isFinishedAuctionsDisplay == value)
                {
                    return;
                }

                _isFinishedAuctionsDisplay = value;
                OnPropertyChanged(nameof(IsFinishedAuctionsDisplay));
            }
        }

        /// <summary>
        /// With CurrentBoardIndex 0 this is false. Only bindings read it, because the Next and
        /// Previous commands wrap around instead.
        /// </summary>
        public bool HasPreviousBoard => Auctions != null && CurrentBoardIndex > 0;

        /// <summary>
        /// Example: with 3 boards and index 2, 2 + 1 &lt; 3 is false, so there is no next board.
        /// </summary>
        public bool HasNextBoard => Auctions != null && CurrentBoardIndex + 1 < Auctions.Count;

        private bool _isAbleToCreateNewBoardWithPartner;
        /// <summary>
        /// Set from CanCreateBoardWithPartnerAsync in UpdateCurrentAuctionInfoAsync. It is one of
        /// the two conditions in CreateNewGameWithCommand's CanExecute, which is why that command
        /// is re-raised here.
        /// </summary>
        public bool IsAbleToCreateNewBoardWithPartner
        {
            get => _isAbleToCreateNewBoardWithPartner;
            set
            {
                if (_isAbleToCreateNewBoardWithPartner == value)
                {
                    return;
                }
                _isAbleToCreateNewBoardWithPartner = value;
                OnPropertyChanged(nameof(CreateNewGameWithCommand));
                OnPropertyChanged(nameof(IsAbleToCreateNewBoardWithPartner));
            }
        }

        /// <summary>
        /// Most of these services are stored only to be passed on to each BoardViewModel this class
        /// creates.
        /// </summary>
        public BoardPageViewModel(
            ITopicService topicService,
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            IBid72Service bid72Service,
            IPageDialogService dialogService,
            ISignalRService signalRService,
            IFinishedBoardRepository finishedBoardRepository,
            ISubscriptionService subscriptionService,
            BoardsCreationMethod boardsCreator)
        {
            _topicService = topicService;
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;
            _bid72Service = bid72Service;
            _dialogService = dialogService;
            _signalRService = signalRService;
            _finishedBoardRepository = finishedBoardRepository;
            _subscriptionService = subscriptionService;
            _boardsCreator = boardsCreator;
        }

        /// <summary>
        /// Handles OnResume platform method.
        /// </summary>
        public async void OnResume()
        {
            // Reloads the displayed board through UpdateBoardInfo, which picks finished or active
            // data from the server's current state. Nothing happens if no board has been displayed
            // yet.
            if (DisplayingBoard != null)
            {
                await UpdateBoardInfo(DisplayingBoard);
            }
        }

        /// <summary>
        /// Handles OnSleep platform method.
        /// </summary>
        public void OnSleep()
        {
            // do nothing
        }
        /// <summary>
        /// Undoes the subscriptions made in OnNavigatedTo, keeping each subscribe paired with one
        /// unsubscribe. Without this, a page that is no longer shown would keep reacting to chat,
        /// bid and create-boards messages. It also clears the active board id and number in App and
        /// sets ForceFinishedBoardUpdate.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            App.ForceFinishedBoardUpdate = true;
            App.ActiveBoardNumber = null;
            App.ActiveBoardId = null;

            _signalRService.OnMessageReceived -= OnMessageReceived;
            MessagingCenter.Unsubscribe<BindableBase, CreateBoardsDto>(this, MessagingCenterEvents.OnCreateBoardsSendEvent.ToString());
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Marshalled to the main thread because IsBusy drives bindings and command state.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = true;
            });

            // These subscriptions are made before the parameters are checked, so they stay
            // attached even after an early return. They are removed only in OnNavigatedFrom.
            MessagingCenter.Subscribe<BindableBase, CreateBoardsDto>(this, MessagingCenterEvents.OnCreateBoardsSendEvent.ToString(),
                async (sender, args) => await CreateBoardsEventHandler(args));
            _signalRService.OnMessageReceived += OnMessageReceived;

            try
            {
                // Even on this early return, the finally block still clears IsBusy.
                if (parameters == null || parameters.Count == 0)
                {
                    return;
                }

                // Only these four keys select a loading path. Any other set of parameters leaves
                // Auctions and the displayed board as they were.
                if (!parameters.ContainsKey("BoardIds")
                    && !parameters.ContainsKey("AuctionModelItem")
                    && !parameters.ContainsKey("BoardIdToOpen")
                    && !parameters.ContainsKey("NewBoard"))
                {
                    return;
                }

                // Path used by OpenRandomBoardAsync. It turns one ActiveBoardDto into a one-board
                // list shown at index 0.
                if (parameters.ContainsKey("NewBoard"))
                {
                    var newBoardDto = (ActiveBoardDto)parameters["NewBoard"];
                    var board = new BoardViewModel(_eventAggregator, _navigationService, _bid72Service, _dialogService, _signalRService, _finishedBoardRepository, this, _subscriptionService, newBoardDto.BoardId);
                    board.SetupActiveBoardDataContainer(newBoardDto);

                    Auctions = new ObservableCollection<BoardViewModel> { board };

                    CurrentBoardIndex = 0;
                    board.UpdateActiveAuction();
                    UpdateChatIcon(board);
                }
                else
                {
                    BoardViewModel board;

                    // Reuses the list built by an earlier navigation. The passed item supplies
                    // only its BoardId and chat flags, and the matching board already in Auctions
                    // is the one that gets updated.
                    if (parameters.ContainsKey("AuctionModelItem"))
                    {
                        var boardActionItem = (BoardViewModel)parameters["AuctionModelItem"];

                        board = Auctions.FirstOrDefault(item => item.BoardId == boardActionItem.BoardId);

                        // An unknown board id ends here, which also skips
                        // UpdateCurrentAuctionInfoAsync. The finally block still runs.
                        if (board == null)
                        {
                            return;
                        }

                        board.UpdateChatIndicators(boardActionItem.ActiveChat, boardActionItem.NewChat);

                        CurrentBoardIndex = Auctions.IndexOf(board);
                        UpdateChatIcon(board);
                    }
                    else
                    {
                        // These casts expect BoardIdToOpen as an int, BoardIds as an int array and
                        // FinishedAuction as a bool. A failed cast throws and is logged by the
                        // catch below.
                        var initialBoardId = (int)parameters["BoardIdToOpen"];
                        var boardCollection = (int[])parameters["BoardIds"];

                        IsFinishedAuctionsDisplay = (bool)parameters["FinishedAuction"];

                        // Every id gets a BoardViewModel, but only the starting board is loaded
                        // with data here. Neighbours are filled by the background task and by
                        // OnBoardNavigatedAsync.
                        var auctions = new List<BoardViewModel>();

                        foreach (var id in boardCollection)
                        {
                            auctions.Add(new BoardViewModel(_eventAggregator, _navigationService, _bid72Service, _dialogService, _signalRService, _finishedBoardRepository, this, _subscriptionService, id));
                        }

                        Auctions = new ObservableCollection<BoardViewModel>(auctions);
                        // First throws when the starting id is not among BoardIds. The exception
                        // is logged below and the page keeps the new, unloaded list.
                        board = Auctions.First(item => item.BoardId == initialBoardId);

                        if (IsFinishedAuctionsDisplay)
                        {
                            var finishedBoardDto = await _bid72Service.GetFinishedBoardAsync(initialBoardId);
                            board.SetupFinishedBoardDataContainer(finishedBoardDto);

                            // The hidden flag from the local repository becomes IsArchived. A
                            // board that is already archived disables HideCurrentBoardCommand.
                            var isArchived = await _finishedBoardRepository.IsHiddenAsync(finishedBoardDto.BoardId);
                            board.IsArchived = isArchived;
                            board.UpdateFinishedAuction();
                        }
                        else
                        {
                            var activeBoardDto = await _bid72Service.GetActiveBoardAsync(initialBoardId);
                            board.SetupActiveBoardDataContainer(activeBoardDto);

                            board.UpdateActiveAuction();
                        }

                        CurrentBoardIndex = Auctions.IndexOf(board);
                        UpdateChatIcon(board);

                        // One-based position of the starting board. Example: opening the third
                        // board (index 2) passes 3.
                        var boardPosition = CurrentBoardIndex + 1;
                        // Task.Run moves the neighbour loading off the caller. The task is stored
                        // so the navigation commands can wait for it instead of racing it.
                        _boardInitializationTask = Task.Run(async () => await Auctions.InitClosestBoardsAsync(_bid72Service, boardPosition, 2));
                    }
                }

                // Runs for both the NewBoard and the list paths. It sets DisplayingBoard, the
                // title, App's persisted board info and the create-with-partner flag from
                // CurrentBoardIndex.
                await UpdateCurrentAuctionInfoAsync();
            }
            catch (Exception ex)
            {
                // Any failure in loading is logged along with the parameters. The partially built
                // state is left in place.
                Crashes.TrackError(ex, new Dictionary<string, string> { { "parameters", parameters?.ToString() } });
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            }
        }

        /// <summary>
        /// Async void event handler for SignalR messages. The board id arrives as a string and is
        /// parsed, and messages for boards that are not in Auctions are ignored. Only Bid and Chat
        /// types act; any other type falls through the switch unchanged.
        /// </summary>
        private async void OnMessageReceived(object sender, ChatMessage message)
        {
            var boardId = int.Parse(message.BoardId);
            var auction = Auctions.FirstOrDefault(item => item.BoardId == boardId);

            if (auction != null)
            {
                switch (message.WebSocketMessageType)
                {
                    case WebSocketMessageType.Bid:
                        // A bid refetches that board, whether or not it is the one being
                        // displayed.
                        await UpdateBoardInfo(auction);
                        break;
                    case WebSocketMessageType.Chat:

                        // The icon is only changed when the chat belongs to the board being shown.
                        // Other boards just get their flags set, which UpdateChatIcon reads when they
                        // are shown.
                        if (Auctions.IndexOf(auction) == CurrentBoardIndex)
                        {
                            ChatIcon = "icon_chat_new.png";
                        }

                        // These flags are what UpdateChatIcon reads when this board is shown
                        // later.
                        auction.ActiveChat = true;
                        auction.NewChat = true;

                        // The flags are mirrored onto the loaded ActiveBoardDto. When none is
                        // loaded, only the view-model flags change.
                        if (auction.ActiveBoardDto != null)
                        {
                            auction.ActiveBoardDto.HasMessages = true;
                            auction.ActiveBoardDto.HasNewMessage = true;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Asks the server whether the board has finished, then loads the matching DTO. The view
        /// refresh is marshalled to the main thread because this method is also reached from the
        /// SignalR handler and from OnResume.
        /// </summary>
        private async Task UpdateBoardInfo(BoardViewModel auction)
        {
            if (await _bid72Service.IsFinishedBoardAsync(auction.BoardId))
            {
                var finishedBoardDto = await _bid72Service.GetFinishedBoardAsync(auction.BoardId);
                auction.SetupFinishedBoardDataContainer(finishedBoardDto);
                Device.BeginInvokeOnMainThread(auction.UpdateFinishedAuction);

                // Only for the board recorded as active in App: it calls ObserveFinishedBoardAsync
                // and sets ForceFinishedBoardUpdate for that board.
                if (App.ActiveBoardId == auction.BoardId)
                {
                    await _bid72Service.ObserveFinishedBoardAsync(auction.BoardId);
                    App.ForceFinishedBoardUpdate = true;
                }
            }
            else
            {
                var activeBoardDto = await _bid72Service.GetActiveBoardAsync(auction.BoardId);
                auction.SetupActiveBoardDataContainer(activeBoardDto);
                Device.BeginInvokeOnMainThread(auction.UpdateActiveAuction);
            }
        }

        /// <summary>
        /// Passes the current board object itself under the "Board" key. There is no CanExecute, so
        /// it stays enabled while busy.
        /// </summary>
        public ICommand ShowChatCommand => new Command(async () =>
        {
            var parameters = new NavigationParameters { { "Board", Auctions[CurrentBoardIndex] } };
            await _navigationService.NavigateAsync("ChatPage", parameters);
        });

        /// <summary>
        /// Each board keeps its own notes visibility, so this flips the flag only for the board at
        /// CurrentBoardIndex.
        /// </summary>
        public ICommand ToggleNotesCommand => new Command(() =>
        {
            Auctions[CurrentBoardIndex].IsNotesViewVisible = !Auctions[CurrentBoardIndex].IsNotesViewVisible;
        });

        /// <summary>
        /// Statistics are fetched at most once per PointContracts model. Later toggles only flip
        /// the overlay. The request is keyed by the current board's number and the model's Points.
        /// </summary>
        public Command<PointContracts> ToggleStatisticsModeCommand => new Command<PointContracts>(async model =>
        {
            IsBusy = true;

            if (model.IsStatisticsLoaded())
            {
                model.ToggleStatisticsOverlay();
            }
            else
            {
                var auction = Auctions[CurrentBoardIndex];

                var statistics = await _bid72Service.GetBoardPointStatisticsAsync(auction.BoardNumber, model.Points);

                model.UpdateStatistics(statistics.TotalPartnershipsCount, statistics.PlayersScoredCount);

                model.ToggleStatisticsOverlay();
            }

            IsBusy = false;
        });

        /// <summary>
        /// Opens the explanation slide for North's call in the tapped bidding round.
        /// </summary>
        public ICommand ShowNorthExplanationCommand => new Command<BiddingRound>(item =>
            {
                ShowExplanationSlide(item.NorthExplanation, item.NorthCall.ToString(), LocalizationResourceManager.Instance["NorthFull"]);
            });

        /// <summary>
        /// Opens the explanation slide for South's call in the tapped bidding round.
        /// </summary>
        public ICommand ShowSouthExplanationCommand => new Command<BiddingRound>(item =>
            {
                ShowExplanationSlide(item.SouthExplanation, item.SouthCall.ToString(), LocalizationResourceManager.Instance["SouthFull"]);
            });

        /// <summary>
        /// Moves to the next board with wrap-around. Example: with 5 boards, index 4 becomes 0.
        /// CanExecute is !IsBusy, and the body sets IsBusy first, so a second tap is refused until
        /// loading ends.
        /// </summary>
        public ICommand NextBoardCommand => new Command(() =>
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                //disable commands while we are getting new data
                IsBusy = true;

                if (_boardInitializationTask != null && !_boardInitializationTask.IsCompleted)
                {
                    //wait for the initialization nearest boards task and then navigate to the next board
                    await _boardInitializationTask;
                }

                // With an empty or null list there is nothing to move to, so IsBusy is reset
                // before returning.
                if (Auctions == null || !(Auctions.Count >= 1))
                {
                    IsBusy = false;
                    return;
                }

                CurrentBoardIndex = CurrentBoardIndex == Auctions.Count - 1
                    ? 0
                    :  CurrentBoardIndex + 1;

                // Left selects InitNextBoardAsync in OnBoardNavigatedAsync.
                await OnBoardNavigatedAsync(ItemSwipeDirection.Left);

                IsBusy = false;
            });
        }, () => !IsBusy);

        /// <summary>
        /// Mirror of NextBoardCommand. Index 0 wraps to Count - 1, and ItemSwipeDirection.Right
        /// selects InitPreviousBoardAsync.
        /// </summary>
        public ICommand PreviousBoardCommand => new Command(() =>
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                //disable commands while we are getting new data
                IsBusy = true;

                if (_boardInitializationTask != null && !_boardInitializationTask.IsCompleted)
                {
                    //wait for the initialization nearest boards task and then navigate to the previous board
                    await _boardInitializationTask;
                }

                if (Auctions == null || !(Auctions.Count >= 1))
                {
                    IsBusy = false;
                    return;
                }

                CurrentBoardIndex = CurrentBoardIndex == 0
                    ? Auctions.Count - 1
                    : CurrentBoardIndex - 1;

                await OnBoardNavigatedAsync(ItemSwipeDirection.Right);

                IsBusy = false;
            });
        }, () => !IsBusy);

        public ICommand HideCurrentBoardCommand => new Command(async () =>
        {
            // The id is saved first. DisplayingBoard is read again below, after the await, for the
            // RemoveBoard message.
            var boardId = DisplayingBoard.BoardId;

            await _finishedBoardRepository.HideBoardAsync(boardId);

            DisplayingBoard.IsArchived = true;

            // Broadcasts the hidden board's id under RemoveBoard, so any other subscriber can drop
            // it from its own list before this page is closed.
            MessagingCenter.Send<BindableBase, int>(this, MessagingCenterEvents.RemoveBoard.ToString(), DisplayingBoard.BoardId);

            await _navigationService.GoBackAsync();

        }, () => !IsBusy && Auctions.Any() && DisplayingBoard?.IsArchived == false);

        /// <summary>
        /// The CanExecute also requires the displayed board to be explicitly unarchived. A null
        /// DisplayingBoard gives null == false, which is false, so the command stays disabled.
        /// </summary>
        public ICommand CreateNewGameWithCommand => new Command(async () =>
        {
            await CreateNewGameWithAsync();
        }, () => !IsBusy && IsAbleToCreateNewBoardWithPartner);

        /// <summary>
        /// Shared step after Next or Previous has changed CurrentBoardIndex. The direction picks
        /// which neighbour initializer runs, and the board is read only after that call returns.
        /// Finished boards also get their archived flag and an observe call. The method then
        /// refreshes the display info and chat icon and publishes BoardNavigatedEvent.
        /// </summary>
        private async Task OnBoardNavigatedAsync(ItemSwipeDirection direction)
        {
            switch (direction)
            {
                case ItemSwipeDirection.Left:
                    await Auctions.InitNextBoardAsync(_bid72Service, IsFinishedAuctionsDisplay, CurrentBoardIndex);
                    break;
                case ItemSwipeDirection.Right:
                    await Auctions.InitPreviousBoardAsync(_bid72Service, IsFinishedAuctionsDisplay, CurrentBoardIndex);
                    break;
            }

            var currentAuction = Auctions[CurrentBoardIndex];

            if (currentAuction.FinishedAuction)
            {
                var isArchived = await _finishedBoardRepository.IsHiddenAsync(currentAuction.BoardId);
                currentAuction.IsArchived = isArchived;
                currentAuction.UpdateFinishedAuction();

                await _bid72Service.ObserveFinishedBoardAsync(currentAuction.BoardId);
            }
            else
            {
                currentAuction.UpdateActiveAuction();
            }

            // Passes the index of the board just handled explicitly, rather than relying on the
            // default of CurrentBoardIndex.
            await UpdateCurrentAuctionInfoAsync(Auctions.IndexOf(currentAuction));

            UpdateChatIcon(currentAuction);

            _eventAggregator.GetEvent<BoardNavigatedEvent>().Publish();
        }


        /// <summary>
        /// Picks one of three icons. Example: ActiveChat false with NewChat true still gives the
        /// normal icon, because NewChat counts only when ActiveChat is set.
        /// </summary>
        public void UpdateChatIcon(BoardViewModel displayingAuction)
        {
            if (displayingAuction.ActiveChat && displayingAuction.NewChat)
            {
                ChatIcon = "icon_chat_new.png";
            }
            else if (displayingAuction.ActiveChat && !displayingAuction.NewChat)
            {
                ChatIcon = "icon_chat_available.png";
            }
            else
            {
                ChatIcon = "icon_chat_normal.png";
            }
        }

        /// <summary>
        /// Fills the shared slide properties: it hides the ranking, shows the explanation, and
        /// builds a title such as "&lt;Explanation&gt;: &lt;call&gt; (&lt;position&gt;)" from
        /// localized strings. It then waits 100 ms, blocking the thread, and publishes
        /// ShowSlideEvent with "BoardPage" after these properties are set.
        /// </summary>
        private void ShowExplanationSlide(string explanation, string call, string position)
        {
            // A null or empty explanation is replaced with the localized NoExplanation text, so
            // the slide never shows a blank body.
            if (string.IsNullOrEmpty(explanation))
            {
                explanation = LocalizationResourceManager.Instance["NoExplanation"];
            }

            ShowRanking = false;
            ShowExplanation = true;

            RankingTitle = $"{LocalizationResourceManager.Instance["Explanation"]}: {call} ({position})";
            Explanation = explanation;

            Thread.Sleep(100);

            _eventAggregator.GetEvent<ShowSlideEvent>().Publish("BoardPage");
        }

        /// <summary>
        /// The subscription check comes first. When it fails, IsBusy is cleared before the popup
        /// and the method returns, optionally opening SubscriptionPage. With fromFinishedBoard it
        /// only appends the pending NewBoard as an active board. Otherwise it shows a confirmation
        /// popup for the current partner. The boards themselves are created in
        /// CreateBoardsEventHandler when the create-boards message arrives.
        /// </summary>
        public async Task CreateNewGameWithAsync(bool fromFinishedBoard = false)
        {
            IsBusy = true;
            if(!_subscriptionService.CheckSubscription())
            {
                IsBusy = false;
                if(await _subscriptionService.ShowSubscriptionExpiredPopupAsync())
                {
                    await _navigationService.NavigateAsync("SubscriptionPage");
                }
                return;
            }
            // Without a pending NewBoard this branch does nothing more than return.
            if (fromFinishedBoard)
            {
                if (NewBoard != null)
                {
                    var activeBoardDto = NewBoard.ToModel<ActiveBoardDto>();

                    var board = new BoardViewModel(_eventAggregator, _navigationService, _bid72Service, _dialogService, _signalRService, _finishedBoardRepository, this, _subscriptionService, activeBoardDto.BoardId);
                    board.SetupActiveBoardDataContainer(activeBoardDto);

                    Auctions.Add(board);

                    NewBoard = null;
                }

                return;
            }

            // Partner name and id are taken from the displayed board, relative to the current
            // player's id.
            var partnerName = DisplayingBoard.GetPartnerName(App.CurrentPlayer.PlayerId);

            var partnerId = DisplayingBoard.GetPartnerId(App.CurrentPlayer.PlayerId);

            // Only for a partner that the service reports as a guru is the partner's count of
            // active boards fetched and shown in the popup.
            if (await _bid72Service.CheckIfPartnerIsGuruAsync(partnerId))
            {
                var partnerActiveBoardsCount = await _bid72Service.GetActiveBoardsWithGuruCountAsync(partnerId);
                BoardCreationHelper.ShowConfirmPopup(partnerName, DisplayingBoard.IsTopicBoard, partnerActiveBoardsCount);
            }
            else
            {
                BoardCreationHelper.ShowConfirmPopup(partnerName, DisplayingBoard.IsTopicBoard);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Selects the NewBoardPage tab, then pops to the root of the navigation stack.
        /// </summary>
        private async Task NavigateToTopicSelectionAsync()
        {
            await _navigationService.SelectTabAsync("NewBoardPage");
            await _navigationService.GoBackToRootAsync();
        }

        /// <summary>
        /// Runs only for topic boards. It shows the topic's price and the player's BidPoints
        /// balance, and opens ProductsPage only when the user confirms.
        /// </summary>
        private async Task RequestProductPageNavigationAsync()
        {
            if (DisplayingBoard?.TopicId != null)
            {
                var topic = await _topicService.GetTopicAsync(DisplayingBoard.TopicId.Value);
                var confirm = await _dialogService.DisplayAlertAsync(
                    string.Format(LocalizationResourceManager.Instance["BuyTopicTitle"], topic.TopicTitle),
                    $"{string.Format(LocalizationResourceManager.Instance["YourCurrentBalance"], App.CurrentPlayer.BidPoints)}" +
                    $"{Environment.NewLine}{string.Format(LocalizationResourceManager.Instance["TopicSelectedCost"], topic.TopicPrice)}" +
                    $"{Environment.NewLine}{LocalizationResourceManager.Instance["BuyModeBidPointsQuestion"]}",
                    LocalizationResourceManager.Instance["Confirm"],
                    LocalizationResourceManager.Instance["Cancel"]);

                if (confirm)
                {
                    await NavigateToProductsPageAsync();
                }
            }
        }
        private Task NavigateToProductsPageAsync()
            => _navigationService.NavigateAsync("ProductsPage", animated: true);

        /// <summary>
        /// Makes the board at the given index, or at CurrentBoardIndex by default, the displayed
        /// one. An out-of-range index returns without changes; for example, an empty Auctions gives
        /// index 0, and 0 &gt;= 0 returns.
        /// </summary>
        private async Task UpdateCurrentAuctionInfoAsync(int? boardIndex = null)
        {
            var index = boardIndex ?? CurrentBoardIndex;

            if (index < 0 || index >= Auctions.Count)
            {
                return;
            }

            //update displaying auction
            var auction = Auctions[index];

            DisplayingBoard = auction;

            //update disaply infos
            var boardNumber = auction.BoardNumber;
            var partnerId = auction.GetPartnerId(App.CurrentPlayer.PlayerId);
            var boardId = auction.BoardId;

            // Stores the partner id, board number and board id in App, which other code reads as
            // the current auction.
            App.UpdateCurrentAuctionPersistence(partnerId, boardNumber, boardId);

            BoardTitle = auction.BoardTitle;

            //set up check if we can use create new board button
            IsAbleToCreateNewBoardWithPartner = await _bid72Service.CanCreateBoardWithPartnerAsync(partnerId);
        }

        /// <summary>
        /// Handles the MessagingCenter create-boards request. It picks a creation strategy, creates
        /// the boards and acts on the result status, with IsBusy held for the whole run. Nothing
        /// happens while no board is displayed.
        /// </summary>
        private async Task CreateBoardsEventHandler(CreateBoardsDto boardsDto)
        {
            if (DisplayingBoard == null)
                return;
            IsBusy = true;
            try
            {
                var partnerId = DisplayingBoard.GetPartnerId(App.CurrentPlayer.PlayerId);
                // The topic strategy is used only when the displayed board is a topic board and
                // the request is not marked Random. It receives the topic id, the SameTopic choice
                // and the player's BidPoints. Every other case creates random boards.
                if (DisplayingBoard.IsTopicBoard && !boardsDto.Random)
                {
                    _boardsCreator.SetBoardsCreationStrategy(new TopicBoards(DisplayingBoard.TopicId.Value, boardsDto.SameTopic, App.CurrentPlayer.BidPoints));
                }
                else
                {
                    _boardsCreator.SetBoardsCreationStrategy(new RandomBoards());
                }

                // The count and partner are set after the strategy, just before CreateBoardsAsync
                // uses both.
                _boardsCreator.SetCreationParameters(partnerId, boardsDto.CountOfBoards);
                var result = await _boardsCreator.CreateBoardsAsync();

                // Each status maps to one follow-up: open the created boards, ask to buy points,
                // or go back to topic selection. Failed or declined cases do nothing here.
                switch (result.ResultStatus)
                {
                    case CreationResultStatus.BoardCreationFailed:
                        break;
                    case CreationResultStatus.BoardsCreated:
                        await OpenRandomBoardAsync(result.BoardIds);
                        break;
                    case CreationResultStatus.InsufficientBidPoints:
                        await RequestProductPageNavigationAsync();
                        break;
                    case CreationResultStatus.TopicRejectedByUser:
                        await NavigateToTopicSelectionAsync();
                        break;
                    case CreationResultStatus.TopicPurchaseFailed:
                    case CreationResultStatus.TopicPurchaseDeclined:
                        //should be empty
                        break;
                    default:
                        // An unhandled status throws. The catch below logs it, and the finally
                        // block still clears IsBusy.
                        throw new ArgumentException($"{result.ResultStatus} was not implemented");
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, null);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only the first created id is opened. Its active board is fetched and passed as
        /// "NewBoard", which OnNavigatedTo turns into a one-board list. An empty or null array does
        /// nothing.
        /// </summary>
        private async Task OpenRandomBoardAsync(int[] boardIds)
        {
            if (boardIds == null || !boardIds.Any())
            {
                return;
            }

            var firstId = boardIds.FirstOrDefault();
            var newBoard = await _bid72Service.GetActiveBoardAsync(firstId);

            App.ActiveAuctionType = AuctionType.Mine;

            var param = new NavigationParameters();
            param.Add("NewBoard", newBoard);

            // In Prism, the relative "../" path removes the current page before pushing a new
            // BoardPage. The new page therefore replaces this one rather than stacking on it.
            await _navigationService.NavigateAsync("../BoardPage", param);
        }
    }
}
