/*
 * Drives one board of a two-player bridge bidding exercise. It loads the board from IBid72Service
 * as either an active or a finished auction and turns the stored call strings into rows of
 * BiddingRound for display. It also keeps a bidding box of level, strain and X/XX/Pass buttons
 * whose checked and enabled flags follow the last call. Placed and undone calls go through the
 * service, after which the other player gets a SignalR message and the board is refreshed.
 * RefreshBoardAsync picks the endpoint by _isActiveAuction, stores the DTO and posts
 * UpdateActiveAuction or UpdateFinishedAuction to the UI thread, which rebuild the call lists
 * before the rows, turn markers and buttons that read them. Busy state is mirrored onto the owning
 * BoardPageViewModel, and finished boards are stored locally through IFinishedBoardRepository.
 */
using AutoMapper;
using BridgeModel;
using Belnolin.Core.Shared;
using Belnolin.Core.Shared.ApiRequests;
using Belnolin.Core.Shared.ApiResponses;
using Belnolin.Core.Shared.ApiResponses.Topics;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Helpers;
using Belnolin.Core.Shared.PointRewardingSystem;
using DorraNor.AppAnalytics;
using DorraNor.DAL.Repositories;
using DorraNor.Extensions;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using DorraNor.Models.BoardModel;
using DorraNor.Models.Statistic;
using Microsoft.AppCenter.Crashes;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin_Support.Events;
using AppPositionType = DorraNor.Enums.PositionType;

namespace DorraNor.ViewModels
{
    public partial class BoardViewModel : BindableBase
    {
        #region Member
        /// <summary>
        /// Set true once UpdateActiveAuction or UpdateFinishedAuction has started, and no code in
        /// this class sets it back to false.
        /// </summary>
        private bool _firstInitializeCompleted;
        private bool _isBusy;
        private bool _isRefreshing;
        private DTOs.ActiveBoardDto _activeBoardDto;
        private DTOs.FinishedBoardDto _finishedBoardDto;
        /// <summary>
        /// Rows shown for the auction so far; InitializeBiddingItems clears and refills this same
        /// instance rather than replacing it.
        /// </summary>
        private ObservableCollection<BiddingRound> _biddingItems = new ObservableCollection<BiddingRound>();
        /// <summary>
        /// Rows of the robo auction, filled by FulfillCorrectBiddingCollection only for
        /// starter-level topic boards whose actual call string differs from the robo call string.
        /// </summary>
        private ObservableCollection<BiddingRound> _correctBidding = new ObservableCollection<BiddingRound>();
        private ObservableCollection<Ranking> _rankingItems = new ObservableCollection<Ranking>();
        private ObservableCollection<Models.PointContracts> _contracts = new ObservableCollection<Models.PointContracts>();
        private string _starResults1;
        private string _starResults2;
        private string _starResults3;
        private int _eastPlayerId;
        private int _westPlayerId;
        private int _boardNumber;
        private string _dealerInFull;
        private string _eastPlayerName;
        private string _westPlayerName;
        private string _vulnerableInFull;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavigationService _navigationService;
        private readonly IBid72Service _bid72Service;
        private readonly IPageDialogService _dialogService;
        private readonly ISignalRService _signalRService;
        private bool _hasOneStar;
        private bool _hasTwoStars;
        private bool _hasThreeStars;
        private bool _westHandVisible;
        private string _westSpades;
        private string _westHearts;
        private string _westDiamonds;
        private string _westClubs;
        private bool _eastHandVisible;
        private string _eastSpades;
        private string _eastHearts;
        private string _eastDiamonds;
        private string _eastClubs;
        private string _rankingTitle;
        private bool _showRanking;
        private bool _showExplanation;
        private string _explanation;
        private string _boardTitle;
        private bool _oneChecked;
        private bool _twoChecked;
        private bool _threeChecked;
        private bool _fourChecked;
        private bool _fiveChecked;
        private bool _sixChecked;
        private bool _sevenChecked;
        private bool _spadesChecked;
        private bool _heartsChecked;
        private bool _diamondsChecked;
        private bool _clubsChecked;
        private bool _noTrumpChecked;
        private bool _doubletChecked;
        private bool _reDoubletChecked;
        private bool _passChecked;
        /// <summary>
        /// Every bidding-box button starts enabled; EnableAllButtons, EnableNumberButtons,
        /// EnableSuitButtons, EnableOtherButtons and DisableOtherButtons change these flags
        /// afterwards.
        /// </summary>
        private bool _oneEnabled = true;
        private bool _twoEnabled = true;
        private bool _threeEnabled = true;
        private bool _fourEnabled = true;
        private bool _fiveEnabled = true;
        private bool _sixEnabled = true;
        private bool _sevenEnabled = true;
        private bool _spadesEnabled = true;
        private bool _heartsEnabled = true;
        private bool _diamondsEnabled = true;
        private bool _clubsEnabled = true;
        private bool _noTrumpEnabled = true;
        private bool _doubletEnabled = true;
        private bool _reDoubletEnabled = true;
        private bool _passEnabled = true;
        /// <summary>
        /// The current bidding-box selection, held as the strings BidCommand received; an empty
        /// string means nothing of that kind is chosen. A call is complete with a level plus a
        /// strain, or with one of X, XX and Pass.
        /// </summary>
        private string _numberCall = "";
        private string _suitCall = "";
        private string _otherCall = "";
        private bool _createCallEnabled;
        private bool _showStars;
        private bool _starsAreVisible;
        private bool _showCorrectBidding;
        private bool _showPoints;
        private bool _activeChat;
        private bool _newChat;
        private bool _showBiddingboard;
        private FormattedString _lastCall;
        private bool _lastCallWest;
        private bool _lastCallEast;
        private bool _myTurn;
        private bool _finishedAuction;
        private bool _biddingStarted;
        private bool _stickyCardsVisible;
        private string _finalNote;
        private StarterLevelTopicStatistic _starterLevelTopicStatistic;
        private NonStarterLevelTopicStatistic _nonStarterLevelTopicStatistic;
        private bool _isStarterTopicStatisticVisible;
        private bool _isNonStarterTopicStatisticVisible;
        private string _notes;
        private string _vulnerable;
        private bool _isNotesViewVisible;
        private bool _isTopicBoard;
        private string _topicName;
        private string _numberOfBoardsBidCorrectly;
        private string _average;
        private bool _isArchived;
        private int _boardId;
        private int? _topicId;
        private string _dealsetCode;

        private readonly IFinishedBoardRepository _finishedBoardRepository;
        /// <summary>
        /// Level of the last level button pressed (1 to 7), read by EnableSuitButtons to decide
        /// which strains are still allowed. UnCheckNumbers does not reset it, so it keeps its old
        /// value after the selection is cleared.
        /// </summary>
        private int _currentNumberCall = 1;
        private RankingModel _rankingModel = new RankingModel();
        /// <summary>
        /// The auction as ActualCall objects, rebuilt by FulfillActualCallsCollections from the
        /// DTO's call string with position ids counted on from the dealer.
        /// </summary>
        private List<ActualCall> _actualCalls = new List<ActualCall>();
        /// <summary>
        /// The robo calls in the same ActualCall form, numbered the same way and used for the
        /// correct-bidding rows.
        /// </summary>
        private List<ActualCall> _actualRoboCalls = new List<ActualCall>();
        /// <summary>
        /// Robo calls as parsed cards; InitializeBiddingItems and FulfillCorrectBiddingCollection
        /// match them to calls by index to pick explanations.
        /// </summary>
        private List<Card> _roboCallsCards = new List<Card>();
        /// <summary>
        /// The page-level view model whose IsBusy is set together with this one, and which creates
        /// the next game after a board without a topic finishes.
        /// </summary>
        private readonly BoardPageViewModel _boardPageViewModel;
        /// <summary>
        /// Chooses the endpoint RefreshBoardAsync reads: the active board when true, the finished
        /// board otherwise. It starts false, so a refresh before any update loads the finished
        /// board.
        /// </summary>
        private bool _isActiveAuction;
        private readonly ISubscriptionService _subscriptionService;
        /// <summary>
        /// The opposite player's id, recorded on each update and passed to GetRanking by
        /// ShowRankingCommand.
        /// </summary>
        private int _partnerId;
        #endregion Member

        /// <summary>
        /// Stores the services and the owning page view model. boardId is assigned through the
        /// BoardId property, so its change is raised. No board data is loaded here; a refresh, or a
        /// setup call followed by the matching update, does that.
        /// </summary>
        public BoardViewModel(IEventAggregator eventAggregator,
            INavigationService navigationService, 
            IBid72Service bid72Service, IPageDialogService dialogService,
            ISignalRService signalRService,
            IFinishedBoardRepository finishedBoardRepository,
            BoardPageViewModel boardPageViewModel,
            ISubscriptionService subscriptionService,
            int boardId)
        {
            _eventAggregator = eventAggregator;
            _navigationService = navigationService;
            _bid72Service = bid72Service;
            _dialogService = dialogService;
            _signalRService = signalRService;
            _finishedBoardRepository = finishedBoardRepository;
            _boardPageViewModel = boardPageViewModel;
            _subscriptionService = subscriptionService;
            BoardId = boardId;
        }

        /// <summary>
        /// Asks the service to undo the last call of the active board. It can run only while not
        /// busy and while it is not the current player's turn, which is the time after the player
        /// has called and before the partner answers. A null current player counts as licensed. The
        /// getter builds a new Command on each read, so the CanExecute is evaluated again when the
        /// IsBusy and MyTurn setters raise a change for this property name.
        /// </summary>
        public ICommand UndoCallCommand => new Command(async () =>
        {
            AnalyticsEvent.UndoCall();
            // Both busy flags stay set for the whole request and are cleared after the try,
            // because both catch blocks swallow the exception and execution continues to the end.
            _boardPageViewModel.IsBusy = true;
            IsBusy = true;
            // A NullReferenceException is recorded with which of response, current player or
            // board DTO was null; any other failure, such as a lost connection, is tracked as is.
            Xamarin_Support.Models.WebcallResultModel response = null;
            try
            {
                response = await _bid72Service.UndoLastCall(ActiveBoardDto.BoardId);
                if (response.Result)
                {
                    var chatMessage = new ChatMessage
                    {
                        WebSocketMessageType = WebSocketMessageType.Bid,
                        BoardId = ActiveBoardDto.BoardId.ToString()
                    };
                    // The receiver is whichever seat the current player does not hold: East's id
                    // maps to West's, and any other id maps to East's.
                    int otherPlayerId = App.CurrentPlayer.PlayerId == ActiveBoardDto.EastPlayerId ? ActiveBoardDto.WestPlayerId : ActiveBoardDto.EastPlayerId;
                    // A Bid-type message carrying the board id goes to the other player before
                    // this side reloads its own copy of the board.
                    await _signalRService.Send(chatMessage, otherPlayerId);
                    await RefreshBoardAsync();
                }
                else if (!string.IsNullOrEmpty(response.ResultMessage))
                {
                    // A failed result with a message shows that message inside the localized
                    // UndoCallError text; a failed result without one shows a fixed placeholder
                    // text instead.
                    await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"], string.Format(LocalizationResourceManager.Instance["UndoCallError"], response.ResultMessage), LocalizationResourceManager.Instance["OK"]);
                }
                else
                {
                    await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"], string.Format(LocalizationResourceManager.Instance["UndoCallError"], "Error unknown"), LocalizationResourceManager.Instance["OK"]);
                }
            }
            catch (NullReferenceException ex)
            {
                Crashes.TrackError(new StackTracedException(ex), new Dictionary<string, string>
                {
                    {"UndoLastCall response is null", (response == null).ToString()},
                    {"CurrentPlayer is null", (App.CurrentPlayer == null).ToString()},
                    {"ActiveBoardDto is null", (ActiveBoardDto == null).ToString()}
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            IsBusy = false;
            _boardPageViewModel.IsBusy = false;
        }
        , () => !IsBusy && !MyTurn && (App.CurrentPlayer?.HasValidLicense ?? true));

        /// <summary>
        /// Sends the selected call. Boards in the freemium number range skip the subscription
        /// check. For other boards, a failed check clears both busy flags, shows the
        /// expired-subscription popup, navigates to the subscription page if it was accepted, and
        /// returns without calling the service.
        /// </summary>
        public ICommand CreateCallCommand => new Command(async () =>
        {
            AnalyticsEvent.PlaceCall();
            IsBusy = true;
            _boardPageViewModel.IsBusy = true;
            if (!IsFreemium)
            {
                if (!_subscriptionService.CheckSubscription())
                {
                    IsBusy = false;
                    _boardPageViewModel.IsBusy = false;
                    if (await _subscriptionService.ShowSubscriptionExpiredPopupAsync())
                    {
                        await _navigationService.NavigateAsync(nameof(Views.SubscriptionPage));
                    }

                    return;
                }
            }

            try
            {


                // Nothing is sent unless the selection forms a call: a level and a strain
                // together, or an X, XX or Pass. A level alone falls through, and only the busy
                // flags are cleared below.
                if ((!string.IsNullOrEmpty(_numberCall) && !string.IsNullOrEmpty(_suitCall)) || !string.IsNullOrEmpty(_otherCall))
                {
                    // The call button is disabled, the turn given up and the box hidden before the
                    // request. The box therefore does not offer another call while this one is in
                    // flight.
                    CreateCallEnabled = false;
                    MyTurn = false;
                    ShowBiddingboard = false;

                    var placeCallDto = new DTOs.PlaceCallDto(ActiveBoardDto.BoardId, _numberCall, _suitCall, _otherCall);
                    // The service's answer says whether this call ended the auction.
                    var isFinishedBidding = await _bid72Service.PlaceCallAsync(placeCallDto);

                    // Set before the refresh below, so that RefreshBoardAsync loads the finished
                    // board once the auction has ended and the active board otherwise.
                    _isActiveAuction = !isFinishedBidding;

                    var chatMessage = new ChatMessage
                    {
                        WebSocketMessageType = WebSocketMessageType.Bid,
                        BoardId = ActiveBoardDto.BoardId.ToString()
                    };
                    // Here the receiver comes from GetOppositePlayerId, where the undo command
                    // picks it by comparing seat ids.
                    var receiverId = ActiveBoardDto.GetOppositePlayerId(App.CurrentPlayer.PlayerId);
                    await _signalRService.Send(chatMessage, receiverId);

                    await RefreshBoardAsync();
                    if (isFinishedBidding)
                    {
                        // The finished board is stored locally first. A board without a topic then
                        // asks for a follow-up board and has the page view model start a new game.
                        // A topic board instead checks whether its topic has boards left.
                        await SaveFinishedBoardAsync(ActiveBoardDto.BoardId);
                        if (!TopicId.HasValue)
                        {
                            var newBoard = await _bid72Service.GetNewBoardAfterFinishedAsync(BoardId);
                            if (newBoard != null)
                            {
                                // The page view model gets the new board only when the service
                                // returned one; the game creation below runs either way.
                                _boardPageViewModel.NewBoard = newBoard;
                            }

                            await _boardPageViewModel.CreateNewGameWithAsync(true);
                        }
                        else
                        {
                            await CheckForUnplayedBoards();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);

            }

            // Reached after success, after a selection that did not form a call, and after a
            // swallowed exception. The subscription branch has already returned after clearing the
            // flags itself.
            IsBusy = false;
            _boardPageViewModel.IsBusy = false;
        }
        ,
        () => !IsBusy);

        /// <summary>
        /// Loads the ranking for the partner id recorded by the last update, so UpdateActiveAuction
        /// or UpdateFinishedAuction must have run first. The title adds the total player count to
        /// the localized label. The explanation panel is hidden and a ShowSlideEvent for the board
        /// page is published.
        /// </summary>
        public ICommand ShowRankingCommand => new Command(async () =>
        {
            IsBusy = true;
            _rankingModel = await _bid72Service.GetRanking(_partnerId);
            RankingItems = new ObservableCollection<Ranking>(_rankingModel.Rankings);
            RankingTitle = $"{LocalizationResourceManager.Instance["StarRanking"]} ({_rankingModel.TotalNumOfPlayers} {LocalizationResourceManager.Instance["Players"]})";
            ShowRanking = true;
            ShowExplanation = false;
            _eventAggregator.GetEvent<ShowSlideEvent>().Publish("BoardPage");
            IsBusy = false;
        });

        /// <summary>
        /// Pull-to-refresh entry point; all the work is in RefreshBoardAsync.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () =>
        {
            await RefreshBoardAsync();
        });

        /// <summary>
        /// Reloads the board from the service. The endpoint follows _isActiveAuction, so that flag
        /// must be right before this is called. The DTO is stored first, and the view update is
        /// then posted to the UI thread because it sets bound properties and collections.
        /// </summary>
        public async Task RefreshBoardAsync()
        {
            IsRefreshing = true;
            if (_isActiveAuction)
            {
                var activeBoardDto = await _bid72Service.GetActiveBoardAsync(BoardId);
                SetupActiveBoardDataContainer(activeBoardDto);
                // BeginInvokeOnMainThread is not awaited, so IsRefreshing can go back to false
                // before UpdateActiveAuction has run.
                Device.BeginInvokeOnMainThread(UpdateActiveAuction);
            }
            else
            {
                var finishedBoardDto = await _bid72Service.GetFinishedBoardAsync(BoardId);
                SetupFinishedBoardDataContainer(finishedBoardDto);
                // Only finished boards get this check; the local repository's hidden flag is shown
                // as IsArchived.
                bool isBoardArchived = await _finishedBoardRepository.IsHiddenAsync(finishedBoardDto.BoardId);
                IsArchived = isBoardArchived;
                Device.BeginInvokeOnMainThread(UpdateFinishedAuction);

            }

            IsRefreshing = false;
        }

        /// <summary>
        /// Toggles the star panel only on a finished auction; on an active one the command does
        /// nothing.
        /// </summary>
        public ICommand ShowHideStarsCommand => new Command(() =>
        {
            if (FinishedAuction)
            {
                StarsAreVisible = !StarsAreVisible;
            }
        });

        /// <summary>
        /// Shows or hides the bidding box without changing the selection or the enabled buttons.
        /// </summary>
        public ICommand ShowHideBiddingBoxCommand => new Command(() =>
        {
            ShowBiddingboard = !ShowBiddingboard;
        });

        /// <summary>
        /// Handles a bidding-box press, given as "1" to "7", "S", "H", "D", "C", "NT", "X", "XX" or
        /// "Pass". Presses are ignored while busy, and CanSelectBidItem gates each button by its
        /// enabled flag. Any press first clears X, XX and Pass. A level press also clears the other
        /// levels and re-runs the strain rules for the new level. A strain press clears the other
        /// strains, and X, XX or Pass clear both levels and strains.
        /// </summary>
        public ICommand BidCommand => new Command<string>((string bidding) =>
        {
            if (IsBusy)
            {
                return;
            }

            // The last suit call decides which strains remain legal at the level pressed below.
            var lastSuitCall = AuctionModel.LastSuitCall(_actualCalls);
            UnCheckOthers();

            switch (bidding)
            {
                case "1":
                    UnCheckNumbers();
                    _currentNumberCall = 1;
                    // Example with two hearts as the last suit call: pressing 2 sets
                    // _currentNumberCall to 2, which is not above the last level, so clubs,
                    // diamonds and hearts are disabled and unchecked. Pressing 3 instead enables
                    // all four suits again.
                    EnableSuitButtons(lastSuitCall);
                    OneChecked = true;
                    _numberCall = bidding;
                    break;
                case "2":
                    UnCheckNumbers();
                    _currentNumberCall = 2;
                    EnableSuitButtons(lastSuitCall);
                    TwoChecked = true;
                    _numberCall = bidding;
                    break;
                case "3":
                    UnCheckNumbers();
                    _currentNumberCall = 3;
                    EnableSuitButtons(lastSuitCall);
                    ThreeChecked = true;
                    _numberCall = bidding;
                    break;
                case "4":
                    UnCheckNumbers();
                    _currentNumberCall = 4;
                    EnableSuitButtons(lastSuitCall);
                    FourChecked = true;
                    _numberCall = bidding;
                    break;
                case "5":
                    UnCheckNumbers();
                    _currentNumberCall = 5;
                    EnableSuitButtons(lastSuitCall);
                    FiveChecked = true;
                    _numberCall = bidding;
                    break;
                case "6":
                    UnCheckNumbers();
                    _currentNumberCall = 6;
                    EnableSuitButtons(lastSuitCall);
                    SixChecked = true;
                    _numberCall = bidding;
                    break;
                case "7":
                    UnCheckNumbers();
                    _currentNumberCall = 7;
                    EnableSuitButtons(lastSuitCall);
                    SevenChecked = true;
                    _numberCall = bidding;
                    break;
                case "S":
                    UnCheckSuits();
                    SpadesChecked = true;
                    _suitCall = bidding;
                    break;
                case "H":
                    UnCheckSuits();
                    HeartsChecked = true;
                    _suitCall = bidding;
                    break;
                case "D":
                    UnCheckSuits();
                    DiamondsChecked = true;
                    _suitCall = bidding;
                    break;
                case "C":
                    UnCheckSuits();
                    ClubsChecked = true;
                    _suitCall = bidding;
                    break;
                case "NT":
                    UnCheckSuits();
                    NoTrumpChecked = true;
                    _suitCall = bidding;
                    break;
                case "X":
                    // Doubles, redoubles and passes stand alone, so any chosen level or strain is
                    // dropped.
                    UnCheckNumbers();
                    UnCheckSuits();
                    DoubletChecked = true;
                    _otherCall = bidding;
                    break;
                case "XX":
                    UnCheckNumbers();
                    UnCheckSuits();
                    ReDoubletChecked = true;
                    _otherCall = bidding;
                    break;
                case "Pass":
                    UnCheckNumbers();
                    UnCheckSuits();
                    PassChecked = true;
                    _otherCall = bidding;
                    break;
            }

            // Example: "2" then "S" sets both parts and enables the call button. Pressing "X"
            // afterwards clears them, and the button stays enabled through _otherCall.
            if ((!string.IsNullOrEmpty(_numberCall) && !string.IsNullOrEmpty(_suitCall)) || !string.IsNullOrEmpty(_otherCall))
            {
                CreateCallEnabled = true;
            }
            else
            {
                CreateCallEnabled = false;
            }
        }, CanSelectBidItem);

        /// <summary>
        /// Saves the notes to the service and the local repository, then copies them into whichever
        /// DTO matches FinishedAuction, so a later rebuild from that DTO keeps them. The notes view
        /// is then closed.
        /// </summary>
        public ICommand UpdateNotesCommand => new Command(async () =>
        {
            IsBusy = true;
            var model = new SaveNotesModel()
            {
                Notes = Notes,
                BoardId = BoardId
            };
            await _bid72Service.UpdateNotes(model, BoardId);
            await _finishedBoardRepository.UpdateNotes(BoardId, Notes);

            if (FinishedAuction)
            {
                FinishedBoardDto.Notes = Notes;
            }
            else
            {
                ActiveBoardDto.Notes = Notes;
            }

            IsNotesViewVisible = false;
            IsBusy = false;
        });

        #region Public

        /// <summary>
        /// Rebuilds the view for an active auction from ActiveBoardDto. Order matters: the calls
        /// are rebuilt before the turn is worked out from their count. MyTurn is set before
        /// InitializeBiddingItems and InitGeneralBoardInfo read it for the turn images and
        /// ShowBiddingboard, and the button rules run last. Any exception is tracked, and both busy
        /// flags are cleared in the finally block.
        /// </summary>
        public void UpdateActiveAuction()
        {
            try
            {
                FirstInitializeCompleted = true;
                // Marks the board as active, so the next refresh reads the active endpoint.
                _isActiveAuction = true;
                IsBusy = true;
                _boardPageViewModel.IsBusy = true;
                // The partner id is kept for the ranking command.
                _partnerId = ActiveBoardDto.GetOppositePlayerId(App.CurrentPlayer.PlayerId);
                FulfillActualCallsCollections(ActiveBoardDto);

                // The seat of the last call, or the dealer before any call. The robots' North and
                // South calls follow at once, so as in the boards list the West player acts after
                // South or as dealer, and the East player after North or as dealer. A player who
                // is neither never gets the turn.
                var position = _actualCalls.Any() ? BiddingHelper.GetCallPositionByNumber(_actualCalls.Count, ActiveBoardDto.Dealer) : ActiveBoardDto.Dealer;

                if (App.CurrentPlayer.PlayerId == ActiveBoardDto.WestPlayerId && (position == PositionType.South || position == PositionType.West))
                {
                    MyTurn = true;
                }
                else if (App.CurrentPlayer.PlayerId == ActiveBoardDto.EastPlayerId && (position == PositionType.North || position == PositionType.East))
                {
                    MyTurn = true;
                }
                else
                {
                    MyTurn = false;
                }

                // The previous selection is cleared on every update, whether or not it is the
                // player's turn.
                DeactivateBiddingBoardButtons();
                InitializeBiddingItems(ActiveBoardDto.Dealer, ActiveBoardDto.BoardNumber);
                InitGeneralBoardInfo(ActiveBoardDto, false);
                // Enabled flags are recomputed only when the player may call; otherwise they keep
                // their last values.
                if (MyTurn)
                {
                    CheckButtons();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(new StackTracedException(ex), new Dictionary<string, string>
                {
                    {"ActiveBoardDto is null", (ActiveBoardDto == null).ToString()}
                });
            }
            finally
            {
                IsBusy = false;
                _boardPageViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Rebuilds the view for a finished auction from FinishedBoardDto. FinishedAuction is set
        /// before InitializeBiddingItems, so that method takes its finished branch and fills
        /// LastCall instead of placing turn markers. Errors are tracked with null diagnostics, and
        /// the busy flags are cleared in finally.
        /// </summary>
        public void UpdateFinishedAuction()
        {
            try
            {
                FirstInitializeCompleted = true;
                _isActiveAuction = false;
                IsBusy = true;
                _boardPageViewModel.IsBusy = true;
                _partnerId = FinishedBoardDto.GetOppositePlayerId(App.CurrentPlayer.PlayerId);
                FinishedAuction = true;
                FulfillActualCallsCollections(FinishedBoardDto);
                InitializeBiddingItems(FinishedBoardDto.Dealer, FinishedBoardDto.BoardNumber);
                InitGeneralBoardInfo(FinishedBoardDto, true);
                // Topic statistics apply only to topic boards, and the contract table only to
                // boards that use the point reward system.
                if (FinishedBoardDto.TopicId.HasValue)
                {
                    UpdateTopicStatistics();
                }

                if (FinishedBoardDto.IsPointRewardSystem)
                {
                    UpdatePointRewardingContracts();
                }

                // Stars are shown only when no starter statistic is set and the point reward
                // system is not in use. The star panel starts open whenever they are shown.
                ShowStars = (StarterLevelTopicStatistic == null) && !FinishedBoardDto.IsPointRewardSystem;
                StarsAreVisible = ShowStars;
                if (ShowStars)
                {
                    UpdateStarResults();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    {"FinishedBoardDto is null", (FinishedBoardDto == null).ToString()},
                    {"CurrentPlayer is null", (App.CurrentPlayer == null).ToString()}
                });
            }
            finally
            {
                IsBusy = false;
                _boardPageViewModel.IsBusy = false;
            }
        }

        #endregion Public

        #region Private
        
        /// <summary>
        /// Lays the calls out in rows of BiddingRound. A new row begins before every call whose
        /// PositionId equals the app's PositionType.West (4), so row breaks follow West's calls
        /// whatever the dealer. Each call's explanation comes from the robo call at the same index.
        /// </summary>
        private void InitializeBiddingItems(PositionType dealer, int boardNumber)
        {
            BiddingItems.Clear();
            // An empty row that only carries a turn marker. It is appended after a South call, or
            // used as the sole row when there are no calls.
            var biddingRound = new BiddingRound();
            // The dealer as an app position id. When calls exist, a value of -1 sends the layout
            // down the finished branch below.
            var dealerPositionId = AuctionModel.ToAppPositionType(dealer);
            var actualCallIndex = 0;
            var biddingAreaItemIndex = 0;
            if (_actualCalls.Any())
            {
                // The number of calls bounds both loops.
                var callCount = _actualCalls.Count;
                // The outer loop makes one row per pass. The inner loop fills that row until the
                // calls run out or the next call is West's.
                while (actualCallIndex < callCount)
                {
                    var playerBidding = new BiddingRound();
                    while (actualCallIndex < callCount)
                    {
                        var actualCall = _actualCalls[actualCallIndex];
                        // ElementAtOrDefault gives null when there are fewer robo calls than
                        // actual calls, and the explanation is then null too.
                        var roboCall = _roboCallsCards.ElementAtOrDefault(actualCallIndex);
                        var takenRoundItems = actualCallIndex + 1;
                        // Both prefixes run up to and including the current call. An explanation
                        // therefore survives only while the whole auction so far equals the robo
                        // auction.
                        var roundWithoutRobo = _actualCalls.Take(takenRoundItems).Select(c => c.Call);
                        var roundWithRobo = _roboCallsCards.Take(takenRoundItems).Select(c => c.ToTechnicalString());

                        // On a special board, a call equal to the robo call at its index keeps its
                        // explanation even after the auction has left the robo sequence.
                        bool keepsRoboExplanation = boardNumber >= Bid72Constants.SpecialBoards.MinBoardNumber && boardNumber <= Bid72Constants.SpecialBoards.MaxBoardNumber && actualCall.Call == roboCall?.ToTechnicalString();
                        // Example: robo calls A, B, C and actual calls A, D, C give an explanation
                        // to the first call only. The third call also gets one on a board numbered
                        // within the special-board range, where matching the robo call at the same
                        // index is enough.
                        var explanation = !roundWithoutRobo.SequenceEqual(roundWithRobo) && !keepsRoboExplanation ? "" : roboCall?.Explanation?.ConvertSuitToIcon();
                        playerBidding.SetCall(actualCall, explanation);
                        actualCallIndex++;
                        // A West call at the next index starts the next row; the current call
                        // stays in this one.
                        if (actualCallIndex != 0 && actualCallIndex < callCount && _actualCalls[actualCallIndex].PositionId == (int)AppPositionType.West)
                        {
                            break;
                        }
                    }

                    BiddingItems.Add(playerBidding);
                    biddingAreaItemIndex++;
                }

                // Turn markers are placed only for an active auction whose dealer maps to a known
                // position.
                if (dealerPositionId != -1 && !FinishedAuction)
                {
                    FinishedAuction = false;
                    if (biddingAreaItemIndex > 0)
                    {
                        // The marker follows the seat of the last call. After North it goes on
                        // East in the last row. After South an empty row is appended with the
                        // marker on West. After West or East no marker is placed.
                        switch (_actualCalls[actualCallIndex - 1].PositionId)
                        {
                            case (int)AppPositionType.West:
                                break;
                            case (int)AppPositionType.North:
                                BiddingItems[biddingAreaItemIndex - 1].EastTurn = true;
                                // MyTurn must already be set here, because it picks between the
                                // two turn images.
                                BiddingItems[biddingAreaItemIndex - 1].EastPlayerTurn = ImageSource.FromFile(MyTurn ? "myturn.png" : "partnerturn.png");
                                break;
                            case (int)AppPositionType.South:
                                BiddingItems.Add(biddingRound);
                                BiddingItems[biddingAreaItemIndex].WestTurn = true;
                                BiddingItems[biddingAreaItemIndex].WestPlayerTurn = ImageSource.FromFile(MyTurn ? "myturn.png" : "partnerturn.png");
                                break;
                        }
                    }
                }
                else
                {
                    // Reached for a finished auction or an unknown dealer. LastCall shows the last
                    // suit call, or Pass when there was none, as card icons.
                    FinishedAuction = true;
                    var lastCall = AuctionModel.LastSuitCall(_actualCalls);
                    LastCall = StringHelper.Format((lastCall?.Call ?? "Pass").ConvertToCardIcon());
                }
            }
            else
            {
                // With no calls, one empty row is shown, and the marker goes on the dealer's seat
                // if that is East or West; a North or South dealer gets no marker.
                BiddingItems.Add(biddingRound);

                switch (dealerPositionId)
                {
                    case (int)AppPositionType.East:
                        BiddingItems[biddingAreaItemIndex].EastTurn = true;
                        BiddingItems[biddingAreaItemIndex].EastPlayerTurn = ImageSource.FromFile(MyTurn ? "myturn.png" : "partnerturn.png");
                        break;
                    case (int)AppPositionType.West:
                        BiddingItems[biddingAreaItemIndex].WestTurn = true;
                        BiddingItems[biddingAreaItemIndex].WestPlayerTurn = ImageSource.FromFile(MyTurn ? "myturn.png" : "partnerturn.png");
                        break;
                }

                // With no calls, X and XX are turned off.
                DisableOtherButtons();
            }

            // Runs on every path, including the finished one, as long as at least one row exists.
            InitializeFirstBiddingRoundDisplay(dealerPositionId);
        }

        /// <summary>
        /// Parses the DTO's strings into robo cards and actual cards; the actual calls are parsed
        /// with the robo cards passed along. Both ActualCall lists are rebuilt from scratch, with a
        /// position id that starts at the dealer's and rises by one per call. For example, three
        /// calls from a dealer with id d get ids d, d+1 and d+2.
        /// </summary>
        private void FulfillActualCallsCollections(DTOs.BaseBoardDto baseBoardDto)
        {
            var roboCalls = Board.FromBidAndExplanationString(baseBoardDto.RoboCalls, baseBoardDto.RoboCallsExplanation);
            _roboCallsCards = roboCalls;
            var actualCalls = Board.ActualCallFromBidAndExplanationString(baseBoardDto.ActualCalls, roboCalls);

            // When no call has been made and the dealer is East or West, the first robo call is
            // inserted as the opening call. For a North or South dealer the list stays empty.
            if (!actualCalls.Any() && roboCalls.Any())
            {
                if (baseBoardDto.Dealer == PositionType.East || baseBoardDto.Dealer == PositionType.West)
                {
                    actualCalls.Add(roboCalls[0]);
                }
            }

            var dealerPositionId = AuctionModel.ToAppPositionType(baseBoardDto.Dealer);
            var currentPositionId = dealerPositionId;
            _actualCalls.Clear();
            foreach (var card in actualCalls)
            {
                var call = AuctionModel.CreateCall(card.ToTechnicalString(), currentPositionId, card.Explanation);
                _actualCalls.Add(call);
                currentPositionId++;
            }

            // The counter restarts at the dealer for the robo list, so both lists number seats the
            // same way.
            currentPositionId = dealerPositionId;
            _actualRoboCalls.Clear();
            foreach (var card in roboCalls)
            {
                var call = AuctionModel.CreateCall(card.ToTechnicalString(), currentPositionId, card.Explanation);
                _actualRoboCalls.Add(call);
                currentPositionId++;
            }
        }

        /// <summary>
        /// Copies the board's fixed information into bound properties and lays out both hands.
        /// finishedBoard decides whether both hands are shown or only the current player's.
        /// </summary>
        private void InitGeneralBoardInfo(DTOs.BaseBoardDto baseBoardDto, bool finishedBoard)
        {
            BoardTitle = $"{LocalizationResourceManager.Instance["Board"]} {baseBoardDto.BoardNumber}";
            TopicName = baseBoardDto.TopicTitle;
            IsTopicBoard = baseBoardDto.TopicId.HasValue;
            // Two or more calls count as a started auction.
            BiddingStarted = _actualCalls.Count >= 2;
            // The bidding box opens exactly when it is the player's turn, so MyTurn must be set
            // before this runs.
            ShowBiddingboard = MyTurn;
            Notes = baseBoardDto.Notes;
            FinalNote = baseBoardDto.FinalNote;
            ActiveChat = baseBoardDto.HasMessages;
            NewChat = baseBoardDto.HasNewMessage;
            Vulnerable = baseBoardDto.Vulnerable;
            EastPlayerId = baseBoardDto.EastPlayerId;
            WestPlayerId = baseBoardDto.WestPlayerId;
            TopicId = baseBoardDto.TopicId;
            BoardNumber = baseBoardDto.BoardNumber;
            WestPlayerName = baseBoardDto.WestPlayerName;
            EastPlayerName = baseBoardDto.EastPlayerName;
            // DealerInFull first gets the enum name and is then replaced by the localized full
            // name. A dealer value outside the four names keeps its enum name.
            DealerInFull = baseBoardDto.Dealer.ToString("G");
            string dealer = "";
            if (!string.IsNullOrEmpty(baseBoardDto.Dealer.ToString())) dealer = baseBoardDto.Dealer.ToString();
            switch (dealer.ToLower())
            {
                case "north":
                    dealer = LocalizationResourceManager.Instance["NorthFull"];
                    break;
                case "east":
                    dealer = LocalizationResourceManager.Instance["EastFull"];
                    break;
                case "south":
                    dealer = LocalizationResourceManager.Instance["SouthFull"];
                    break;
                case "west":
                    dealer = LocalizationResourceManager.Instance["WestFull"];
                    break;
            }
            DealerInFull = dealer;

            DealsetCode = baseBoardDto.DealsetCode;

            // A null or empty vulnerability, or one that is not ns, ew, none or all after trimming
            // and lower-casing, leaves VulnerableInFull at its previous value.
            if (!string.IsNullOrEmpty(Vulnerable))
            {
                switch (Vulnerable.Trim().ToLower())
                {
                    case "ns":
                        VulnerableInFull = LocalizationResourceManager.Instance["NorthSouthFull"];
                        break;
                    case "ew":
                        VulnerableInFull = LocalizationResourceManager.Instance["EastWestFull"];
                        break;
                    case "none":
                        VulnerableInFull = LocalizationResourceManager.Instance["None"];
                        break;
                    case "all":
                        VulnerableInFull = LocalizationResourceManager.Instance["All"];
                        break;
                }
            }

            // Index 0 holds West's hand and index 1 East's. Each is parsed from its pipe string
            // and then rendered with ComputeString before being read.
            var decks = new[] { new Deck(), new Deck() };
            decks[0].FromPipeString(baseBoardDto.WestHand);
            decks[1].FromPipeString(baseBoardDto.EastHand);

            decks[1].ComputeString();
            // The rendered array is read as clubs, diamonds, hearts and spades at indexes 0 to 3,
            // and ReplaceEmpty is applied to each suit's text.
            var eastStack = decks[1].GetStringArray();
            EastHearts = eastStack[2].ReplaceEmpty();
            EastDiamonds = eastStack[1].ReplaceEmpty();
            EastClubs = eastStack[0].ReplaceEmpty();
            EastSpades = eastStack[3].ReplaceEmpty();

            decks[0].ComputeString();
            var westStack = decks[0].GetStringArray();
            WestHearts = westStack[2].ReplaceEmpty();
            WestDiamonds = westStack[1].ReplaceEmpty();
            WestClubs = westStack[0].ReplaceEmpty();
            WestSpades = westStack[3].ReplaceEmpty();

            // A finished board shows both hands. An active one shows only the current player's,
            // and any player who is not East sees West's hand.
            if (finishedBoard)
            {
                WestHandVisible = true;
                EastHandVisible = true;
            }
            else
            {
                if (App.CurrentPlayer.PlayerId == EastPlayerId)
                {
                    EastHandVisible = true;
                    WestHandVisible = false;
                }
                else
                {
                    WestHandVisible = true;
                    EastHandVisible = false;
                }
            }
        }

        /// <summary>
        /// Lays out the robo calls in rows the same way InitializeBiddingItems lays out the actual
        /// calls, breaking before each West call. Here every call keeps its robo explanation, or an
        /// empty string when there is none.
        /// </summary>
        private void FulfillCorrectBiddingCollection()
        {
            CorrectBidding.Clear();
            var actualCallIndex = 0;
            var roboCount = _actualRoboCalls.Count;
            while (actualCallIndex < roboCount)
            {
                var playerBidding = new BiddingRound();
                while (actualCallIndex < roboCount)
                {
                    var actualRoboCall = _actualRoboCalls[actualCallIndex];
                    var roboCall = _roboCallsCards.ElementAtOrDefault(actualCallIndex);
                    var explanation = roboCall?.Explanation?.ConvertSuitToIcon() ?? "";
                    playerBidding.SetCall(actualRoboCall, explanation);
                    actualCallIndex++;
                    if (actualCallIndex != 0 && actualCallIndex < roboCount && _actualRoboCalls[actualCallIndex].PositionId == (int)AppPositionType.West)
                    {
                        break;
                    }
                }

                CorrectBidding.Add(playerBidding);
            }
        }

        /// <summary>
        /// Clears the whole selection and disables the call button, but leaves every enabled flag
        /// as it was.
        /// </summary>
        private void DeactivateBiddingBoardButtons()
        {
            CreateCallEnabled = false;
            UnCheckNumbers();
            UnCheckSuits();
            UnCheckOthers();
        }

        /// <summary>
        /// Resets the level selection to empty and unchecks all seven level buttons;
        /// _currentNumberCall is left unchanged.
        /// </summary>
        private void UnCheckNumbers()
        {
            _numberCall = "";
            OneChecked = false;
            TwoChecked = false;
            ThreeChecked = false;
            FourChecked = false;
            FiveChecked = false;
            SixChecked = false;
            SevenChecked = false;
        }

        private void UnCheckSuits()
        {
            _suitCall = "";
            SpadesChecked = false;
            HeartsChecked = false;
            DiamondsChecked = false;
            ClubsChecked = false;
            NoTrumpChecked = false;
        }

        private void UnCheckOthers()
        {
            _otherCall = "";
            DoubletChecked = false;
            ReDoubletChecked = false;
            PassChecked = false;
        }

        /// <summary>
        /// Recomputes the enabled flags from scratch. Everything is enabled first, then levels and
        /// strains are limited by the last suit call, and X and XX by the last call of any kind.
        /// None of these rules disables Pass.
        /// </summary>
        private void CheckButtons()
        {
            var lastCall = AuctionModel.LastCall(_actualCalls);
            var lastSuitCall = AuctionModel.LastSuitCall(_actualCalls);
            EnableAllButtons();

            // With no suit call yet, every level and strain stays enabled.
            if (lastSuitCall != null)
            {
                EnableNumberButtons(lastSuitCall);
                EnableSuitButtons(lastSuitCall);
            }

            EnableOtherButtons(lastCall);
        }

        private void EnableAllButtons()
        {
            OneEnabled = true;
            TwoEnabled = true;
            ThreeEnabled = true;
            FourEnabled = true;
            FiveEnabled = true;
            SixEnabled = true;
            SevenEnabled = true;
            ClubsEnabled = true;
            DiamondsEnabled = true;
            HeartsEnabled = true;
            SpadesEnabled = true;
            NoTrumpEnabled = true;
            DoubletEnabled = true;
            ReDoubletEnabled = true;
            PassEnabled = true;

        }

        /// <summary>
        /// Disables every level that cannot outbid the last suit call. A no-trump call counts one
        /// level higher, since nothing at its own level ranks above it. Examples: two hearts gives
        /// 2 and disables level 1 only; 2NT gives 3 and disables levels 1 and 2; 7NT gives 8 and
        /// disables all seven. A level-1 suit call, or a null call, disables nothing.
        /// </summary>
        private void EnableNumberButtons(ActualCall call)
        {
            if (call != null)
            {
                var lastCallNumber =
                    call.Level;

                if (call.IsNoTrumpCall)
                    lastCallNumber++;

                switch (lastCallNumber)
                {
                    case 2:
                        OneEnabled = false;
                        break;
                    case 3:
                        OneEnabled = false;
                        TwoEnabled = false;
                        break;
                    case 4:
                        OneEnabled = false;
                        TwoEnabled = false;
                        ThreeEnabled = false;
                        break;
                    case 5:
                        OneEnabled = false;
                        TwoEnabled = false;
                        ThreeEnabled = false;
                        FourEnabled = false;
                        break;
                    case 6:
                        OneEnabled = false;
                        TwoEnabled = false;
                        ThreeEnabled = false;
                        FourEnabled = false;
                        FiveEnabled = false;
                        break;
                    case 7:
                        OneEnabled = false;
                        TwoEnabled = false;
                        ThreeEnabled = false;
                        FourEnabled = false;
                        FiveEnabled = false;
                        SixEnabled = false;
                        break;
                    case 8:
                        OneEnabled = false;
                        TwoEnabled = false;
                        ThreeEnabled = false;
                        FourEnabled = false;
                        FiveEnabled = false;
                        SixEnabled = false;
                        SevenEnabled = false;
                        break;
                }
            }
        }
        /// <summary>
        /// Serves as CanExecute for BidCommand and as a check in EnableSuitButtons. Each known
        /// button string returns its enabled flag; any other string, including the empty selection,
        /// returns true.
        /// </summary>
        private bool CanSelectBidItem(string bidding)
        {
            switch (bidding)
            {
                case "1":
                    return OneEnabled;
                case "2":
                    return TwoEnabled;
                case "3":
                    return ThreeEnabled;
                case "4":
                    return FourEnabled;
                case "5":
                    return FiveEnabled;
                case "6":
                    return SixEnabled;
                case "7":
                    return SevenEnabled;
                case "S":
                    return SpadesEnabled;
                case "H":
                    return HeartsEnabled;
                case "D":
                    return DiamondsEnabled;
                case "C":
                    return ClubsEnabled;
                case "NT":
                    return NoTrumpEnabled;
                case "X":
                    return DoubletEnabled;
                case "XX":
                    return ReDoubletEnabled;
                case "Pass":
                    return PassEnabled;
            }

            return true;
        }

        /// <summary>
        /// Limits the strains at the level just picked (_currentNumberCall) against the last suit
        /// call, using the same no-trump bump as EnableNumberButtons. A higher level re-enables the
        /// four suits. A bumped level of 8, after 7NT, disables all five strains. Otherwise suits
        /// up to and including the last call's suit are disabled and unchecked, in the order clubs,
        /// diamonds, hearts, spades.
        /// </summary>
        private void EnableSuitButtons(ActualCall call)
        {
            if (call != null)
            {
                var lastCallNumber =
                    call.Level;

                if (call.IsNoTrumpCall)
                    lastCallNumber++;

                // This early return leaves NoTrumpEnabled as it was.
                if (_currentNumberCall > lastCallNumber)
                {
                    ClubsEnabled = true;
                    DiamondsEnabled = true;
                    HeartsEnabled = true;
                    SpadesEnabled = true;
                    return;
                }

                if (lastCallNumber == 8)
                {
                    ClubsEnabled = false;
                    DiamondsEnabled = false;
                    HeartsEnabled = false;
                    SpadesEnabled = false;
                    NoTrumpEnabled = false;
                    return;
                }

                // A suit string other than the four letters falls through without changing any
                // flag.
                switch (call.Suit.ToLower())
                {
                    case "c":
                        ClubsChecked = false;
                        ClubsEnabled = false;
                        break;
                    case "d":
                        ClubsChecked = false;
                        DiamondsChecked = false;
                        ClubsEnabled = false;
                        DiamondsEnabled = false;
                        break;
                    case "h":
                        ClubsChecked = false;
                        DiamondsChecked = false;
                        HeartsChecked = false;
                        ClubsEnabled = false;
                        DiamondsEnabled = false;
                        HeartsEnabled = false;
                        break;
                    case "s":
                        ClubsChecked = false;
                        DiamondsChecked = false;
                        HeartsChecked = false;
                        SpadesChecked = false;
                        ClubsEnabled = false;
                        DiamondsEnabled = false;
                        HeartsEnabled = false;
                        SpadesEnabled = false;
                        break;
                }

                // A strain the switch has just disabled is no longer the chosen one.
                if (!CanSelectBidItem(_suitCall))
                {
                    _suitCall = "";
                }
            }
        }

        // Handle Double in auction
        private void EnableOtherButtons(ActualCall lastCall)
        {
            if (lastCall != null)
            {
                // Each check returns early, so the first match decides. A non-competitive last
                // call turns off X and XX, a double turns off X only, a redouble turns off both,
                // and a suit call turns off XX only. Any other call leaves both as
                // EnableAllButtons set them, while a null call turns both off.
                if (!lastCall.IsCompetitiveCall)
                {
                    DisableOtherButtons();
                    return;
                }

                if (lastCall.IsDoubletCall)
                {
                    DoubletEnabled = false;
                    return;
                }

                if (lastCall.IsRedoubletCall)
                {
                    DoubletEnabled = false;
                    ReDoubletEnabled = false;
                    return;
                }

                if (lastCall.IsSuitCall)
                {
                    ReDoubletEnabled = false;
                }
            }
            else
            {
                DisableOtherButtons();
            }
        }

        /// <summary>
        /// Turns off X and XX only; their checked flags are left alone.
        /// </summary>
        private void DisableOtherButtons()
        {
            DoubletEnabled = false;
            ReDoubletEnabled = false;
        }

        /// <summary>
        /// Marks the dealer's seat in the first row through SetLeadingHyphensForDealerCall, and
        /// does nothing when there are no rows.
        /// </summary>
        private void InitializeFirstBiddingRoundDisplay(int dealerPositionId)
        {
            if (!BiddingItems.Any())
            {
                return;
            }

            BiddingItems[0].SetLeadingHyphensForDealerCall(dealerPositionId);
        }

        /// <summary>
        /// Fills the topic statistics of a finished board according to its difficulty. A missing
        /// difficulty, or a missing statistics object for the level, leaves the properties as they
        /// were.
        /// </summary>
        private void UpdateTopicStatistics()
        {
            if (!FinishedBoardDto.TopicDifficulty.HasValue)
            {
                return;
            }

            switch (FinishedBoardDto.TopicDifficulty)
            {
                case DifficultyLevel.Starter:
                    var starterStatistics = FinishedBoardDto.StarterStatistics;
                    if (starterStatistics == null)
                    {
                        return;
                    }

                    StarterLevelTopicStatistic = new StarterLevelTopicStatistic(starterStatistics.TopicTitle, starterStatistics.PlayedBoardsCount, starterStatistics.CorrectBiddingsCount);
                    IsStarterTopicStatisticVisible = StarterLevelTopicStatistic.IsAvailable;
                    // The two call strings are compared by value. When the player's auction
                    // differs from the robo auction, the correct bidding is built and shown.
                    if (FinishedBoardDto.ActualCalls != FinishedBoardDto.RoboCalls)
                    {
                        FulfillCorrectBiddingCollection();
                        ShowCorrectBidding = true;
                    }

                    break;
                case DifficultyLevel.Intermediate:
                // Intermediate and expert topics share the non-starter statistic, with its average
                // rating and total reward.
                case DifficultyLevel.Expert:
                    var nonStarterStatistics = FinishedBoardDto.NonStarterStatistics;
                    if (nonStarterStatistics == null)
                    {
                        return;
                    }

                    NonStarterLevelTopicStatistic = new NonStarterLevelTopicStatistic(nonStarterStatistics.TopicTitle, nonStarterStatistics.PlayedTopicBoards, nonStarterStatistics.AverageRating, nonStarterStatistics.PlayerTotalReward);
                    IsNonStarterTopicStatisticVisible = NonStarterLevelTopicStatistic.IsAvailable;
                    break;
            }
        }

        private void UpdatePointRewardingContracts()
        {
            // The serialized contracts are deserialized and mapped to PointContracts through the
            // static AutoMapper mapper. Every contract whose points equal the board's points is
            // marked as the reward, so equal point values can mark more than one.
            PointContracts[] contracts = PointContractsDeserializer.Deserialize(FinishedBoardDto.PointRewardedContracts).Select(Mapper.Map<PointContracts>).ToArray();
            foreach (var contract in contracts)
            {
                if (contract.Points == FinishedBoardDto.Points)
                {
                    contract.SetAsBoardReward();
                }
            }

            Contracts = new ObservableCollection<PointContracts>(contracts);
            // The points panel appears only when at least one contract came back.
            ShowPoints = Contracts.Any();
        }

        private void UpdateStarResults()
        {
            var starRatings = new StarRatings
            {
                Stars = FinishedBoardDto.Stars,
                OneStarResults = FinishedBoardDto.OneStarResults,
                TwoStarResults = FinishedBoardDto.TwoStarResults,
                ThreeStarResults = FinishedBoardDto.ThreeStarResults
            };
            StarResults1 = starRatings.OneStarResults;
            StarResults2 = starRatings.TwoStarResults;
            StarResults3 = starRatings.ThreeStarResults;

            // Exactly one of the three flags is set for a star count of 1, 2 or 3; any other
            // count, such as 0, leaves all three false.
            HasOneStar = starRatings.Stars == 1;
            HasTwoStars = starRatings.Stars == 2;
            HasThreeStars = starRatings.Stars == 3;
        }


        #endregion Private

        /// <summary>
        /// Only stores the DTO; UpdateActiveAuction must follow to rebuild the view.
        /// FinishedAuction is not changed here.
        /// </summary>
        public void SetupActiveBoardDataContainer(DTOs.ActiveBoardDto activeBoardDto)
        {
            ActiveBoardDto = activeBoardDto;
        }

        /// <summary>
        /// Returns West's id for East, and East's id for any other id, including one that holds
        /// neither seat.
        /// </summary>
        public int GetPartnerId(int playerId) => playerId == EastPlayerId ? WestPlayerId : EastPlayerId;

        /// <summary>
        /// Same rule for names: East's id gets West's name, and any other id gets East's.
        /// </summary>
        public string GetPartnerName(int playerId) => EastPlayerId == playerId ? WestPlayerName : EastPlayerName;

        /// <summary>
        /// Stores the DTO and marks the auction finished; UpdateFinishedAuction must follow to
        /// rebuild the view.
        /// </summary>
        public void SetupFinishedBoardDataContainer(DTOs.FinishedBoardDto finishedBoardDto)
        {
            FinishedBoardDto = finishedBoardDto;
            FinishedAuction = true;
        }

        /// <summary>
        /// Updates the chat badges and writes them back into the DTO that matches FinishedAuction,
        /// so a later rebuild through InitGeneralBoardInfo shows the same state.
        /// </summary>
        public void UpdateChatIndicators(bool hasMessages, bool hasNewMessages)
        {
            ActiveChat = hasMessages;
            NewChat = hasNewMessages;
            if (FinishedAuction)
            {
                FinishedBoardDto.HasMessages = hasMessages;
                FinishedBoardDto.HasNewMessage = hasNewMessages;
            }
            else
            {
                ActiveBoardDto.HasMessages = hasMessages;
                ActiveBoardDto.HasNewMessage = hasNewMessages;
            }
        }


        /// <summary>
        /// Stores the finished board locally: the service preview is mapped to a Board entity,
        /// marked visible and observed, and then added to the repository.
        /// </summary>
        private async Task SaveFinishedBoardAsync(int boardId)
        {
            var dto = await _bid72Service.GetFinishedBoardPreviewAsync(boardId);
            var entity = dto.ToModel<DAL.Entities.Board>();
            entity.IsHidden = false;
            entity.IsObserved = true;
            await _finishedBoardRepository.AddAsync(entity);
        }

        /// <summary>
        /// Called only for topic boards, so TopicId has a value when it is cast. When the topic has
        /// no unplayed boards left, the player is asked whether to go on; on iOS the text goes in
        /// the alert title, elsewhere in its message. A yes opens the confirm popup with the
        /// partner's nickname. The nickname comes from ActiveBoardDto, which still holds the board
        /// as last loaded while active, since the refresh after finishing replaced only
        /// FinishedBoardDto.
        /// </summary>
        private async Task CheckForUnplayedBoards()
        {
            bool unplayedBoards = await _bid72Service.UnplayedBoardsLeft((int)TopicId);
            if (!unplayedBoards)
            {

                string alertTitle = "";
                string alertMessage = "";
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    alertTitle = LocalizationResourceManager.Instance["NoMoreBoardsInTopic"];
                }
                else
                {
                    alertMessage = LocalizationResourceManager.Instance["NoMoreBoardsInTopic"];
                }

                var result = await _dialogService.DisplayAlertAsync(alertTitle,
                                alertMessage,
                                LocalizationResourceManager.Instance["Yes"],
                                LocalizationResourceManager.Instance["No"]);
                if (result)
                {
                    BoardCreationHelper.ShowConfirmPopup(ActiveBoardDto.GetOppositePlayerNickName(App.CurrentPlayer.PlayerId), false);
                }
            }
        }

        #region Bindables

        /// <summary>
        /// Each setter below returns without raising a change when the value is unchanged. Strings
        /// compare ordinally, and reference types compare through Equals.
        /// </summary>
        public bool FirstInitializeCompleted
        {
            get => _firstInitializeCompleted;
            set
            {
                if (_firstInitializeCompleted == value)
                {
                    return;
                }

                _firstInitializeCompleted = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Besides its own change, raises changes for the undo, create-call and bid commands. Those
        /// getters build a new Command on each read, so a binding that re-reads them gets one whose
        /// CanExecute sees the new busy state.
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
                OnPropertyChanged(nameof(UndoCallCommand));
                OnPropertyChanged(nameof(CreateCallCommand));
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                    return;

                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Setting this alone does not refresh the view. It is read by the active update, the undo
        /// and create-call commands, the notes and chat write-backs and CheckForUnplayedBoards.
        /// </summary>
        public DTOs.ActiveBoardDto ActiveBoardDto
        {
            get => _activeBoardDto;
            set
            {
                if (Equals(_activeBoardDto, value))
                {
                    return;
                }

                _activeBoardDto = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read by UpdateFinishedAuction, by the topic, points and star helpers, and by the notes
        /// and chat write-backs.
        /// </summary>
        public DTOs.FinishedBoardDto FinishedBoardDto
        {
            get => _finishedBoardDto;
            set
            {
                if (Equals(_finishedBoardDto, value))
                {
                    return;
                }

                _finishedBoardDto = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The instance is normally kept and changed in place; replacing it raises a change for the
        /// new instance.
        /// </summary>
        public ObservableCollection<BiddingRound> BiddingItems
        {
            get => _biddingItems;
            set
            {
                if (Equals(_biddingItems, value))
                {
                    return;
                }

                _biddingItems = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<BiddingRound> CorrectBidding
        {
            get => _correctBidding;
            set
            {
                if (Equals(_correctBidding, value))
                {
                    return;
                }

                _correctBidding = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<Ranking> RankingItems
        {
            get => _rankingItems;
            set
            {
                if (Equals(_rankingItems, value))
                {
                    return;
                }

                _rankingItems = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<Models.PointContracts> Contracts
        {
            get => _contracts;
            set
            {
                if (Equals(_contracts, value))
                {
                    return;
                }

                _contracts = value;
                OnPropertyChanged();
            }
        }

        public string StarResults1
        {
            get => _starResults1;
            set
            {
                if (string.Equals(_starResults1, value, StringComparison.Ordinal))
                {
                    return;
                }

                _starResults1 = value;
                OnPropertyChanged();
            }
        }

        public string StarResults2
        {
            get => _starResults2;
            set
            {
                if (string.Equals(_starResults2, value, StringComparison.Ordinal))
                {
                    return;
                }

                _starResults2 = value;
                OnPropertyChanged();
            }
        }

        public string StarResults3
        {
            get => _starResults3;
            set
            {
                if (string.Equals(_starResults3, value, StringComparison.Ordinal))
                {
                    return;
                }

                _starResults3 = value;
                OnPropertyChanged();
            }
        }

        public int EastPlayerId
        {
            get => _eastPlayerId;
            set
            {
                if (_eastPlayerId == value)
                {
                    return;
                }

                _eastPlayerId = value;
                OnPropertyChanged();
            }
        }

        public int WestPlayerId
        {
            get => _westPlayerId;
            set
            {
                if (_westPlayerId == value)
                {
                    return;
                }

                _westPlayerId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A change also raises IsFreemium, which is derived from this number.
        /// </summary>
        public int BoardNumber
        {
            get => _boardNumber;
            set
            {
                if (_boardNumber == value)
                {
                    return;
                }

                _boardNumber = value;
                OnPropertyChanged(nameof(IsFreemium));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Boards numbered 300000 to 399999 inclusive count as freemium and skip the subscription
        /// check in CreateCallCommand. For example, 300000 and 399999 are freemium, but 400000 is
        /// not.
        /// </summary>
        public bool IsFreemium => BoardNumber >= 300000 && BoardNumber <= 399999;

        public string DealerInFull
        {
            get => _dealerInFull;
            set
            {
                if (string.Equals(_dealerInFull, value, StringComparison.Ordinal))
                {
                    return;
                }

                _dealerInFull = value;
                OnPropertyChanged();
            }
        }

        public string EastPlayerName
        {
            get => _eastPlayerName;
            set
            {
                if (string.Equals(_eastPlayerName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _eastPlayerName = value;
                OnPropertyChanged();
            }
        }

        public string WestPlayerName
        {
            get => _westPlayerName;
            set
            {
                if (string.Equals(_westPlayerName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _westPlayerName = value;
                OnPropertyChanged();
            }
        }

        public string VulnerableInFull
        {
            get => _vulnerableInFull;
            set
            {
                if (string.Equals(_vulnerableInFull, value, StringComparison.Ordinal))
                {
                    return;
                }

                _vulnerableInFull = value;
                OnPropertyChanged();
            }
        }

        public bool HasOneStar
        {
            get => _hasOneStar;
            set
            {
                if (_hasOneStar == value)
                {
                    return;
                }

                _hasOneStar = value;
                OnPropertyChanged();
            }
        }

        public bool HasTwoStars
        {
            get => _hasTwoStars;
            set
            {
                if (_hasTwoStars == value)
                {
                    return;
                }

                _hasTwoStars = value;
                OnPropertyChanged();
            }
        }

        public bool HasThreeStars
        {
            get => _hasThreeStars;
            set
            {
                if (_hasThreeStars == value)
                {
                    return;
                }

                _hasThreeStars = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by InitGeneralBoardInfo from the finished state and the current player's seat.
        /// </summary>
        public bool WestHandVisible
        {
            get => _westHandVisible;
            set
            {
                if (_westHandVisible == value)
                {
                    return;
                }

                _westHandVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The suit texts of both hands are set together by InitGeneralBoardInfo after the decks
        /// are rendered.
        /// </summary>
        public string WestSpades
        {
            get => _westSpades;
            set
            {
                if (string.Equals(_westSpades, value, StringComparison.Ordinal))
                {
                    return;
                }

                _westSpades = value;
                OnPropertyChanged();
            }
        }

        public string WestHearts
        {
            get => _westHearts;
            set
            {
                if (string.Equals(_westHearts, value, StringComparison.Ordinal))
                {
                    return;
                }

                _westHearts = value;
                OnPropertyChanged();
            }
        }

        public string WestDiamonds
        {
            get => _westDiamonds;
            set
            {
                if (string.Equals(_westDiamonds, value, StringComparison.Ordinal))
                {
                    return;
                }

                _westDiamonds = value;
                OnPropertyChanged();
            }
        }

        public string WestClubs
        {
            get => _westClubs;
            set
            {
                if (string.Equals(_westClubs, value, StringComparison.Ordinal))
                {
                    return;
                }

                _westClubs = value;
                OnPropertyChanged();
            }
        }

        public bool EastHandVisible
        {
            get => _eastHandVisible;
            set
            {
                if (_eastHandVisible == value)
                {
                    return;
                }

                _eastHandVisible = value;
                OnPropertyChanged();
            }
        }

        public string EastSpades
        {
            get => _eastSpades;
            set
            {
                if (string.Equals(_eastSpades, value, StringComparison.Ordinal))
                {
                    return;
                }

                _eastSpades = value;
                OnPropertyChanged();
            }
        }

        public string EastHearts
        {
            get => _eastHearts;
            set
            {
                if (string.Equals(_eastHearts, value, StringComparison.Ordinal))
                {
                    return;
                }

                _eastHearts = value;
                OnPropertyChanged();
            }
        }

        public string EastDiamonds
        {
            get => _eastDiamonds;
            set
            {
                if (string.Equals(_eastDiamonds, value, StringComparison.Ordinal))
                {
                    return;
                }

                _eastDiamonds = value;
                OnPropertyChanged();
            }
        }

        public string EastClubs
        {
            get => _eastClubs;
            set
            {
                if (string.Equals(_eastClubs, value, StringComparison.Ordinal))
                {
                    return;
                }

                _eastClubs = value;
                OnPropertyChanged();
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
                OnPropertyChanged();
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
                OnPropertyChanged();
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
                OnPropertyChanged();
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
                OnPropertyChanged();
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
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Checked flags mark the selected buttons. BidCommand and the UnCheck helpers keep at most
        /// one level, one strain and one of X, XX and Pass checked at a time.
        /// </summary>
        public bool OneChecked
        {
            get => _oneChecked;
            set
            {
                if (_oneChecked == value)
                {
                    return;
                }

                _oneChecked = value;
                OnPropertyChanged();
            }
        }

        public bool TwoChecked
        {
            get => _twoChecked;
            set
            {
                if (_twoChecked == value)
                {
                    return;
                }

                _twoChecked = value;
                OnPropertyChanged();
            }
        }

        public bool ThreeChecked
        {
            get => _threeChecked;
            set
            {
                if (_threeChecked == value)
                {
                    return;
                }

                _threeChecked = value;
                OnPropertyChanged();
            }
        }

        public bool FourChecked
        {
            get => _fourChecked;
            set
            {
                if (_fourChecked == value)
                {
                    return;
                }

                _fourChecked = value;
                OnPropertyChanged();
            }
        }

        public bool FiveChecked
        {
            get => _fiveChecked;
            set
            {
                if (_fiveChecked == value)
                {
                    return;
                }

                _fiveChecked = value;
                OnPropertyChanged();
            }
        }

        public bool SixChecked
        {
            get => _sixChecked;
            set
            {
                if (_sixChecked == value)
                {
                    return;
                }

                _sixChecked = value;
                OnPropertyChanged();
            }
        }

        public bool SevenChecked
        {
            get => _sevenChecked;
            set
            {
                if (_sevenChecked == value)
                {
                    return;
                }

                _sevenChecked = value;
                OnPropertyChanged();
            }
        }

        public bool SpadesChecked
        {
            get => _spadesChecked;
            set
            {
                if (_spadesChecked == value)
                {
                    return;
                }

                _spadesChecked = value;
                OnPropertyChanged();
            }
        }

        public bool HeartsChecked
        {
            get => _heartsChecked;
            set
            {
                if (_heartsChecked == value)
                {
                    return;
                }

                _heartsChecked = value;
                OnPropertyChanged();
            }
        }

        public bool DiamondsChecked
        {
            get => _diamondsChecked;
            set
            {
                if (_diamondsChecked == value)
                {
                    return;
                }

                _diamondsChecked = value;
                OnPropertyChanged();
            }
        }

        public bool ClubsChecked
        {
            get => _clubsChecked;
            set
            {
                if (_clubsChecked == value)
                {
                    return;
                }

                _clubsChecked = value;
                OnPropertyChanged();
            }
        }

        public bool NoTrumpChecked
        {
            get => _noTrumpChecked;
            set
            {
                if (_noTrumpChecked == value)
                {
                    return;
                }

                _noTrumpChecked = value;
                OnPropertyChanged();
            }
        }

        public bool DoubletChecked
        {
            get => _doubletChecked;
            set
            {
                if (_doubletChecked == value)
                {
                    return;
                }

                _doubletChecked = value;
                OnPropertyChanged();
            }
        }

        public bool ReDoubletChecked
        {
            get => _reDoubletChecked;
            set
            {
                if (_reDoubletChecked == value)
                {
                    return;
                }

                _reDoubletChecked = value;
                OnPropertyChanged();
            }
        }

        public bool PassChecked
        {
            get => _passChecked;
            set
            {
                if (_passChecked == value)
                {
                    return;
                }

                _passChecked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each enabled flag also raises a change for BidCommand, so the binding re-reads the
        /// command and CanSelectBidItem is asked again for every button.
        /// </summary>
        public bool OneEnabled
        {
            get => _oneEnabled;
            set
            {
                if (_oneEnabled == value)
                {
                    return;
                }

                _oneEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool TwoEnabled
        {
            get => _twoEnabled;
            set
            {
                if (_twoEnabled == value)
                {
                    return;
                }

                _twoEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool ThreeEnabled
        {
            get => _threeEnabled;
            set
            {
                if (_threeEnabled == value)
                {
                    return;
                }

                _threeEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool FourEnabled
        {
            get => _fourEnabled;
            set
            {
                if (_fourEnabled == value)
                {
                    return;
                }

                _fourEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool FiveEnabled
        {
            get => _fiveEnabled;
            set
            {
                if (_fiveEnabled == value)
                {
                    return;
                }

                _fiveEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool SixEnabled
        {
            get => _sixEnabled;
            set
            {
                if (_sixEnabled == value)
                {
                    return;
                }

                _sixEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool SevenEnabled
        {
            get => _sevenEnabled;
            set
            {
                if (_sevenEnabled == value)
                {
                    return;
                }

                _sevenEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool SpadesEnabled
        {
            get => _spadesEnabled;
            set
            {
                if (_spadesEnabled == value)
                {
                    return;
                }

                _spadesEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool HeartsEnabled
        {
            get => _heartsEnabled;
            set
            {
                if (_heartsEnabled == value)
                {
                    return;
                }

                _heartsEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool DiamondsEnabled
        {
            get => _diamondsEnabled;
            set
            {
                if (_diamondsEnabled == value)
                {
                    return;
                }

                _diamondsEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool ClubsEnabled
        {
            get => _clubsEnabled;
            set
            {
                if (_clubsEnabled == value)
                {
                    return;
                }

                _clubsEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool NoTrumpEnabled
        {
            get => _noTrumpEnabled;
            set
            {
                if (_noTrumpEnabled == value)
                {
                    return;
                }

                _noTrumpEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool DoubletEnabled
        {
            get => _doubletEnabled;
            set
            {
                if (_doubletEnabled == value)
                {
                    return;
                }

                _doubletEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        public bool ReDoubletEnabled
        {
            get => _reDoubletEnabled;
            set
            {
                if (_reDoubletEnabled == value)
                {
                    return;
                }

                _reDoubletEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only EnableAllButtons writes this flag, and it only writes true.
        /// </summary>
        public bool PassEnabled
        {
            get => _passEnabled;
            set
            {
                if (_passEnabled == value)
                {
                    return;
                }

                _passEnabled = value;
                OnPropertyChanged(nameof(BidCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by BidCommand once the selection forms a call, and cleared when a call is sent or
        /// the selection is reset.
        /// </summary>
        public bool CreateCallEnabled
        {
            get => _createCallEnabled;
            set
            {
                if (_createCallEnabled == value)
                {
                    return;
                }

                _createCallEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only by UpdateFinishedAuction. StarsAreVisible starts equal to it and is then
        /// toggled by ShowHideStarsCommand.
        /// </summary>
        public bool ShowStars
        {
            get => _showStars;
            set
            {
                if (_showStars == value)
                {
                    return;
                }

                _showStars = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Also raises ShowHideStarsCommand, so its binding re-reads the command.
        /// </summary>
        public bool StarsAreVisible
        {
            get => _starsAreVisible;
            set
            {
                if (_starsAreVisible == value)
                {
                    return;
                }

                _starsAreVisible = value;
                OnPropertyChanged(nameof(ShowHideStarsCommand));
                OnPropertyChanged();
            }
        }

        public bool ShowCorrectBidding
        {
            get => _showCorrectBidding;
            set
            {
                if (_showCorrectBidding == value)
                {
                    return;
                }

                _showCorrectBidding = value;
                OnPropertyChanged();
            }
        }

        public bool ShowPoints
        {
            get => _showPoints;
            set
            {
                if (_showPoints == value)
                {
                    return;
                }

                _showPoints = value;
                OnPropertyChanged();
            }
        }

        public bool ActiveChat
        {
            get => _activeChat;
            set
            {
                if (_activeChat == value)
                {
                    return;
                }

                _activeChat = value;
                OnPropertyChanged();
            }
        }

        public bool NewChat
        {
            get => _newChat;
            set
            {
                if (_newChat == value)
                {
                    return;
                }

                _newChat = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set to MyTurn on each rebuild and toggled by ShowHideBiddingBoxCommand; it also raises a
        /// change for that command's name.
        /// </summary>
        public bool ShowBiddingboard
        {
            get => _showBiddingboard;
            set
            {
                if (_showBiddingboard == value)
                {
                    return;
                }

                _showBiddingboard = value;
                OnPropertyChanged(nameof(ShowHideBiddingBoxCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Filled only for a finished auction, with the last suit call, or Pass, as formatted card
        /// icons.
        /// </summary>
        public FormattedString LastCall
        {
            get => _lastCall;
            set
            {
                if (Equals(_lastCall, value))
                {
                    return;
                }

                _lastCall = value;
                OnPropertyChanged();
            }
        }

        public bool LastCallWest
        {
            get => _lastCallWest;
            set
            {
                if (_lastCallWest == value)
                {
                    return;
                }

                _lastCallWest = value;
                OnPropertyChanged();
            }
        }

        public bool LastCallEast
        {
            get => _lastCallEast;
            set
            {
                if (_lastCallEast == value)
                {
                    return;
                }

                _lastCallEast = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Also raises UndoCallCommand, because that command's CanExecute depends on the turn.
        /// </summary>
        public bool MyTurn
        {
            get => _myTurn;
            set
            {
                if (_myTurn == value)
                {
                    return;
                }

                _myTurn = value;
                OnPropertyChanged(nameof(UndoCallCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Also raises ShowHideStarsCommand. Set true by SetupFinishedBoardDataContainer,
        /// UpdateFinishedAuction and InitializeBiddingItems. It picks the finished branch of the
        /// layout and the DTO used by the notes and chat write-backs.
        /// </summary>
        public bool FinishedAuction
        {
            get => _finishedAuction;
            set
            {
                if (_finishedAuction == value)
                {
                    return;
                }

                _finishedAuction = value;
                OnPropertyChanged(nameof(ShowHideStarsCommand));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True once at least two calls exist, as set by InitGeneralBoardInfo.
        /// </summary>
        public bool BiddingStarted
        {
            get => _biddingStarted;
            set
            {
                if (_biddingStarted == value)
                {
                    return;
                }

                _biddingStarted = value;
                OnPropertyChanged();
            }
        }

        public bool StickyCardsVisible
        {
            get => _stickyCardsVisible;
            set
            {
                if (_stickyCardsVisible == value)
                {
                    return;
                }

                _stickyCardsVisible = value;
                OnPropertyChanged();
            }
        }

        public string FinalNote
        {
            get => _finalNote;
            set
            {
                if (string.Equals(_finalNote, value, StringComparison.Ordinal))
                {
                    return;
                }

                _finalNote = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by UpdateTopicStatistics for starter topics; while it is not null,
        /// UpdateFinishedAuction hides the stars.
        /// </summary>
        public StarterLevelTopicStatistic StarterLevelTopicStatistic
        {
            get => _starterLevelTopicStatistic;
            set
            {
                if (Equals(_starterLevelTopicStatistic, value))
                {
                    return;
                }

                _starterLevelTopicStatistic = value;
                OnPropertyChanged();
            }
        }

        public NonStarterLevelTopicStatistic NonStarterLevelTopicStatistic
        {
            get => _nonStarterLevelTopicStatistic;
            set
            {
                if (Equals(_nonStarterLevelTopicStatistic, value))
                {
                    return;
                }

                _nonStarterLevelTopicStatistic = value;
                OnPropertyChanged();
            }
        }

        public bool IsStarterTopicStatisticVisible
        {
            get => _isStarterTopicStatisticVisible;
            set
            {
                if (_isStarterTopicStatisticVisible == value)
                {
                    return;
                }

                _isStarterTopicStatisticVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsNonStarterTopicStatisticVisible
        {
            get => _isNonStarterTopicStatisticVisible;
            set
            {
                if (_isNonStarterTopicStatisticVisible == value)
                {
                    return;
                }

                _isNonStarterTopicStatisticVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Bound to the notes editor. InitGeneralBoardInfo overwrites it from the DTO on each
        /// rebuild, and UpdateNotesCommand saves it.
        /// </summary>
        public string Notes
        {
            get => _notes;
            set
            {
                if (string.Equals(_notes, value, StringComparison.Ordinal))
                {
                    return;
                }

                _notes = value;
                OnPropertyChanged();
            }
        }

        public string Vulnerable
        {
            get => _vulnerable;
            set
            {
                if (string.Equals(_vulnerable, value, StringComparison.Ordinal))
                {
                    return;
                }

                _vulnerable = value;
                OnPropertyChanged();
            }
        }


        public bool IsNotesViewVisible
        {
            get => _isNotesViewVisible;
            set
            {
                if (_isNotesViewVisible == value)
                {
                    return;
                }

                _isNotesViewVisible = value;
                OnPropertyChanged();
            }
        }

        public bool IsTopicBoard
        {
            get => _isTopicBoard;
            set
            {
                if (_isTopicBoard == value)
                {
                    return;
                }

                _isTopicBoard = value;
                OnPropertyChanged();
            }
        }

        public string TopicName
        {
            get => _topicName;
            set
            {
                if (string.Equals(_topicName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _topicName = value;
                OnPropertyChanged();
            }
        }

        public string NumberOfBoardsBidCorrectly
        {
            get => _numberOfBoardsBidCorrectly;
            set
            {
                if (string.Equals(_numberOfBoardsBidCorrectly, value, StringComparison.Ordinal))
                {
                    return;
                }

                _numberOfBoardsBidCorrectly = value;
                OnPropertyChanged();
            }
        }

        public string Average
        {
            get => _average;
            set
            {
                if (string.Equals(_average, value, StringComparison.Ordinal))
                {
                    return;
                }

                _average = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Reflects the local repository's hidden flag, checked on each finished-board refresh.
        /// </summary>
        public bool IsArchived
        {
            get => _isArchived;
            set
            {
                if (_isArchived == value)
                {
                    return;
                }

                _isArchived = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by the constructor. It selects the board for the refresh, notes and follow-up-board
        /// requests, while undo and place-call use the active DTO's own BoardId.
        /// </summary>
        public int BoardId
        {
            get => _boardId;
            set
            {
                if (_boardId == value)
                {
                    return;
                }

                _boardId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Copied from the DTO by InitGeneralBoardInfo. A value marks a topic board, which changes
        /// what CreateCallCommand does after the auction ends.
        /// </summary>
        public int? TopicId
        {
            get => _topicId;
            set
            {
                if (Equals(_topicId, value))
                {
                    return;
                }

                _topicId = value;
                OnPropertyChanged();
            }
        }

        public string DealsetCode
        {
            get => _dealsetCode;
            set
            {
                if (string.Equals(_dealsetCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _dealsetCode = value;
                OnPropertyChanged();
            }
        }

        #endregion Bindables
    }
}
