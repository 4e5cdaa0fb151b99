/*
 * Drives the boards tab. Active board previews come from the service and are split into a my-turn
 * list and a partner-turn list. Finished boards are kept in a local repository, which is filled
 * from the service when it is empty or a download is forced, and are read back one filtered page
 * at a time. SetSource copies whichever list matches _currentType into the bound Auctions
 * collection, so every refresh path rebuilds its list first and then calls it. Tab activation,
 * resume, tab selection, pull-to-refresh, a filter returned by back navigation and incoming bid or
 * chat socket messages all lead into SetupBoardsAsync or RefreshAuctionTabAsync; the shared
 * App.ActiveAuctionType decides which tab is shown, and Destroy removes the constructor's
 * subscriptions.
 */
using AutoMapper;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using DorraNor.AppAnalytics;
using DorraNor.DAL.Entities;
using DorraNor.DAL.Repositories;
using DorraNor.DTOs;
using DorraNor.Enums;
using DorraNor.Events;
using DorraNor.Extensions;
using DorraNor.Interfaces;
using DorraNor.Models;
using DorraNor.Services;
using DorraNor.Views;
using Microsoft.AppCenter.Crashes;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin_Support.Enums;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// Relies on the base class's IsActive flag and IsActiveChanged event to reload the lists
    /// whenever this tab becomes visible again.
    /// </summary>
    public class BoardsPageViewModel : TabPageViewModel
    {
        /// <summary>
        /// Finished boards per page; the query offset is _pageNumber * PAGE_SIZE, so page 2 starts
        /// at item 40 and returns at most 20 rows.
        /// </summary>
        private const int PAGE_SIZE = 20;

        private readonly INavigationService _navigationService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IBid72Service _bid72Service;
        private readonly ISignalRService _signalRService;
        private readonly IFinishedBoardRepository _finishedBoardRepository;
        private readonly IFinishedBoardsService _finishedBoardsService;

        /// <summary>
        /// Kept so Destroy can unsubscribe exactly the handler registered on NewBoardEvent.
        /// </summary>
        private SubscriptionToken _newBoardToken;

        /// <summary>
        /// Total finished boards matching the current filter and search, taken from the last page
        /// query; LoadMoreCommand compares it with the rows paged in so far.
        /// </summary>
        private int _filteredBoardCount;
        /// <summary>
        /// Tab whose list SetSource displays; AuctionTypeSelectCommand compares against it to
        /// ignore reselecting the same tab.
        /// </summary>
        private AuctionType _currentType;
        /// <summary>
        /// Zero-based page of the finished list; every full reload sets it back to 0, and only
        /// LoadFinishedBoards(true) advances it.
        /// </summary>
        private int _pageNumber;

        /// <summary>
        /// Set when a finished board is opened from this page, so the next activation refreshes
        /// only the displayed finished boards instead of reloading every tab.
        /// </summary>
        private bool finishedBoardHasBeenOpened;
        private bool isRefreshing;
        private bool isBusy;
        /// <summary>
        /// The my-turn tab starts visible; SetActiveAuctionTab keeps exactly one of the three Show
        /// flags true.
        /// </summary>
        private bool showMyTurnAuctionsList = true;
        private bool showPartnersTurnAuctionsList;
        private bool showFinishedAuctionsList;
        private int numberOfUnreadFinishedBoards;
        private int numberOfMyBoards;
        /// <summary>
        /// Backing lists for the three tabs. The two active lists are cleared and refilled in
        /// place, while the finished list is replaced by a new list on each load.
        /// </summary>
        private List<ActiveBoardPreviewViewModel> myBoards = new List<ActiveBoardPreviewViewModel>();
        private List<ActiveBoardPreviewViewModel> partnerBoards = new List<ActiveBoardPreviewViewModel>();
        private List<FinishedBoardPreviewViewModel> finishedBoards = new List<FinishedBoardPreviewViewModel>();
        /// <summary>
        /// Items bound to the view; SetSource assigns a new collection on every rebuild rather than
        /// editing this one.
        /// </summary>
        private ObservableCollection<BoardPreviewViewModel> auctions = new ObservableCollection<BoardPreviewViewModel>();
        private bool myTurnHasNewMessage;
        private bool partnerHasNewMessage;
        private bool finishedHasNewMessage;
        private BoardsFilter activeBoardsFilter;
        private string searchString;

        public BoardsPageViewModel(
            INavigationService navigationService,
            IEventAggregator eventAggregator,
            IBid72Service bid72Service,
            ISignalRService signalRService,
            IFinishedBoardRepository finishedBoardRepository,
            IFinishedBoardsService finishedBoardsService)
        {
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;
            _bid72Service = bid72Service;
            _signalRService = signalRService;
            _finishedBoardRepository = finishedBoardRepository;
            _finishedBoardsService = finishedBoardsService;

            // Default filter shown until the filter page returns another one through
            // OnNavigatedTo: the Partner filter type, newest first.
            ActiveBoardsFilter = new BoardsFilter
            {
                Type = BoardFilterType.Partner,
                Order = Models.BoardModel.BoardsOrder.MostRecentFirst
            };

            // Raised on both activation and deactivation; the handler returns at once when the tab
            // is no longer active.
            IsActiveChanged += HandleBoardsPageActivatingAsync;

            // A removal request carries a board id, and the board is dropped from both the
            // finished list and the displayed collection so the two agree without a reload. Active
            // entries have no FinishedBoard, so only finished entries can match in Auctions.
            MessagingCenter.Subscribe<BindableBase, int>(
                this,
                nameof(MessagingCenterEvents.RemoveBoard),
                (model, boardId) =>
                {
                    var finishedBoardToRemove = _finishedBoards.FirstOrDefault(item => item.BoardId == boardId);
                    if (finishedBoardToRemove != null)
                    {
                        _finishedBoards.Remove(finishedBoardToRemove);
                    }

                    var boardToRemove = Auctions.FirstOrDefault(item => item.FinishedBoard?.BoardId == boardId);
                    if (boardToRemove != null)
                    {
                        Auctions.Remove(boardToRemove);
                    }
                });

            // A new board sets the shared active type to Mine before opening the board page, so
            // returning to this tab shows the my-turn list.
            _newBoardToken = _eventAggregator.GetEvent<NewBoardEvent>()
                .Subscribe(async args =>
                {
                    App.ActiveAuctionType = AuctionType.Mine;
                    await _navigationService.NavigateAsync(nameof(BoardPage), args);
                });

            // Live bid and chat messages reload the affected lists; see OnMessageReceived.
            _signalRService.OnMessageReceived += OnMessageReceived;
        }

        private bool FinishedBoardHasBeenOpened
        {
            get => finishedBoardHasBeenOpened;
            set
            {
                if (finishedBoardHasBeenOpened == value)
                {
                    return;
                }

                finishedBoardHasBeenOpened = value;
                OnPropertyChanged(nameof(FinishedBoardHasBeenOpened));
            }
        }

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                if (isRefreshing == value)
                {
                    return;
                }

                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy == value)
                {
                    return;
                }

                isBusy = value;
                // Raising a change for SelectAuctionCommand makes bindings read that property
                // again, which builds a new Command whose CanExecute sees the new IsBusy value.
                OnPropertyChanged(nameof(SelectAuctionCommand));
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public bool ShowMyTurnAuctionsList
        {
            get => showMyTurnAuctionsList;
            set
            {
                if (showMyTurnAuctionsList == value)
                {
                    return;
                }

                showMyTurnAuctionsList = value;
                OnPropertyChanged(nameof(ShowMyTurnAuctionsList));
            }
        }

        public bool ShowPartnersTurnAuctionsList
        {
            get => showPartnersTurnAuctionsList;
            set
            {
                if (showPartnersTurnAuctionsList == value)
                {
                    return;
                }

                showPartnersTurnAuctionsList = value;
                OnPropertyChanged(nameof(ShowPartnersTurnAuctionsList));
            }
        }

        public bool ShowFinishedAuctionsList
        {
            get => showFinishedAuctionsList;
            set
            {
                if (showFinishedAuctionsList == value)
                {
                    return;
                }

                showFinishedAuctionsList = value;
                // Same technique as IsBusy: LoadMoreCommand is rebuilt on read, and its CanExecute
                // depends on this flag.
                OnPropertyChanged(nameof(LoadMoreCommand));
                OnPropertyChanged(nameof(ShowFinishedAuctionsList));
            }
        }

        public int NumberOfUnreadFinishedBoards
        {
            get => numberOfUnreadFinishedBoards;
            set
            {
                if (numberOfUnreadFinishedBoards == value)
                {
                    return;
                }

                numberOfUnreadFinishedBoards = value;
                OnPropertyChanged(nameof(NumberOfUnreadFinishedBoards));
            }
        }

        public int NumberOfMyBoards
        {
            get => numberOfMyBoards;
            set
            {
                if (numberOfMyBoards == value)
                {
                    return;
                }

                numberOfMyBoards = value;
                OnPropertyChanged(nameof(NumberOfMyBoards));
            }
        }

        /// <summary>
        /// These private list properties raise change notification only when a different list
        /// instance is assigned, not when items are added or removed.
        /// </summary>
        private List<ActiveBoardPreviewViewModel> _myBoards
        {
            get => myBoards;
            set
            {
                if (Equals(myBoards, value))
                {
                    return;
                }

                myBoards = value;
                OnPropertyChanged(nameof(_myBoards));
            }
        }

        private List<ActiveBoardPreviewViewModel> _partnerBoards
        {
            get => partnerBoards;
            set
            {
                if (Equals(partnerBoards, value))
                {
                    return;
                }

                partnerBoards = value;
                OnPropertyChanged(nameof(_partnerBoards));
            }
        }

        private List<FinishedBoardPreviewViewModel> _finishedBoards
        {
            get => finishedBoards;
            set
            {
                if (Equals(finishedBoards, value))
                {
                    return;
                }

                finishedBoards = value;
                OnPropertyChanged(nameof(_finishedBoards));
            }
        }

        /// <summary>
        /// Because SetSource replaces the collection, the view relies on this property's change
        /// notification rather than on collection change events.
        /// </summary>
        public ObservableCollection<BoardPreviewViewModel> Auctions
        {
            get => auctions;
            set
            {
                if (Equals(auctions, value))
                {
                    return;
                }

                auctions = value;
                OnPropertyChanged(nameof(Auctions));
            }
        }

        public bool MyTurnHasNewMessage
        {
            get => myTurnHasNewMessage;
            set
            {
                if (myTurnHasNewMessage == value)
                {
                    return;
                }

                myTurnHasNewMessage = value;
                OnPropertyChanged(nameof(MyTurnHasNewMessage));
            }
        }

        public bool PartnerHasNewMessage
        {
            get => partnerHasNewMessage;
            set
            {
                if (partnerHasNewMessage == value)
                {
                    return;
                }

                partnerHasNewMessage = value;
                OnPropertyChanged(nameof(PartnerHasNewMessage));
            }
        }

        public bool FinishedHasNewMessage
        {
            get => finishedHasNewMessage;
            set
            {
                if (finishedHasNewMessage == value)
                {
                    return;
                }

                finishedHasNewMessage = value;
                OnPropertyChanged(nameof(FinishedHasNewMessage));
            }
        }

        /// <summary>
        /// Assigning a filter does not reload anything by itself; OnNavigatedTo reloads the
        /// finished list right after setting it.
        /// </summary>
        public BoardsFilter ActiveBoardsFilter
        {
            get => activeBoardsFilter;
            set
            {
                if (Equals(activeBoardsFilter, value))
                {
                    return;
                }

                activeBoardsFilter = value;
                OnPropertyChanged(nameof(ActiveBoardsFilter));
            }
        }

        /// <summary>
        /// Ordinal comparison, so case-only edits still count as a change; the text is passed
        /// straight into the finished-boards query.
        /// </summary>
        public string SearchString
        {
            get => searchString;
            set
            {
                if (string.Equals(searchString, value, StringComparison.Ordinal))
                {
                    return;
                }

                searchString = value;
                OnPropertyChanged(nameof(SearchString));
            }
        }

        /// <summary>
        /// Handles each activation. Right after a finished board was opened, if the Finished tab is
        /// still current, it refreshes only that list's chat flags and counts and returns.
        /// Otherwise it reloads all tabs, updates the app badge from the service and clears the
        /// app's active board number and partner id.
        /// </summary>
        private async void HandleBoardsPageActivatingAsync(object sender, EventArgs args)
        {
            if (!IsActive)
            {
                return;
            }

            AnalyticsEvent.OpenPage("Boards");

            if (FinishedBoardHasBeenOpened)
            {
                // Cleared first, so the light refresh applies only to the first activation after a
                // board was opened.
                FinishedBoardHasBeenOpened = false;

                //if a finished board was opened from the finished boards page, we should refresh the observed status and the displayed data on the page

                //only update the board's data for the opened board, leave the rest as is
                if (App.ActiveAuctionType == AuctionType.Finished)
                {
                    await UpdateVisibleFinishedBoards();
                    return;
                }
            }

            await SetupBoardsAsync();

            var badgeService = DependencyService.Get<IBadgeService>();
            var badgeNumber = await _bid72Service.GetBadgeNumber();

            badgeService.SetBadge(badgeNumber);

            // These resets happen only after a full reload; the light refresh above returns before
            // reaching them.
            App.ActiveBoardNumber = null;
            App.ActivePartnerId = null;
        }

        /// <summary>
        /// Resuming the app runs the same full reload as activation, but without the badge update.
        /// </summary>
        public override async void OnResume()
        {
            await SetupBoardsAsync();
        }

        /// <summary>
        /// Reads the current state of the listed finished boards from the local database in one
        /// call, taking as many rows as the list holds so every board comes back. Only the chat
        /// flags of matching displayed items are changed; the list's membership and order stay as
        /// they are.
        /// </summary>
        private async Task UpdateVisibleFinishedBoards()
        {
            if (_finishedBoards.Any() == false)
            {
                return;
            }

            //get the newest state of the boards from the local database, it does not matter what is passed as start and end date, because we are specifying the boeard ids
            var chunk = await _finishedBoardRepository.GetBoardsByIdsAsync(_finishedBoards.Select(b => b.BoardId).ToArray(), null, null, 0,
                _finishedBoards.Count, false, Models.BoardModel.BoardsOrder.UnreadFirst);

            //update the chat states
            foreach (var auction in Auctions)
            {
                var finishedBoard = chunk.Boards.FirstOrDefault(b => b.BoardId == auction.FinishedBoard.BoardId);

                if (finishedBoard != null)
                {
                    // HasChat means read messages only. For example, a board with unread messages
                    // gets NewChat true and HasChat false.
                    auction.FinishedBoard.NewChat = finishedBoard.HasUnreadMessage;
                    auction.FinishedBoard.HasChat = finishedBoard.HasMessages && !finishedBoard.HasUnreadMessage;
                }
            }

            await UpdateFinishedBoardsStats();
        }

        /// <summary>
        /// Full reload: fetch the active previews, split them by whose turn it is, load the
        /// finished boards, pick a tab and rebuild Auctions. A null service result stops the method
        /// before any list is touched, so the previous lists stay on screen.
        /// </summary>
        private async Task SetupBoardsAsync()
        {
            IsRefreshing = true;

            var boardResults = await _bid72Service.GetActiveBoardPreviewsAsync();
            if (boardResults == null)
            {
                IsRefreshing = false;
                return;
            }

            _myBoards.Clear();
            _partnerBoards.Clear();

            // Sorting before the split keeps both active lists newest-first by LastModified.
            foreach (var result in boardResults.OrderByDescending(x => x.LastModified))
            {
                var board = new ActiveBoardPreviewViewModel(result);

                if (board.IsMyTurn)
                {
                    _myBoards.Add(board);
                }
                else
                {
                    _partnerBoards.Add(board);
                }
            }

            // Downloads finished previews when App.ForceFinishedBoardUpdate is set or the local
            // store is empty; otherwise the stored rows are used.
            _finishedBoards = await GetFinishedBoardsAsync(App.ForceFinishedBoardUpdate);

            NumberOfMyBoards = _myBoards.Count;
            // The force flag is used once and cleared after the finished boards have been
            // reloaded.
            App.ForceFinishedBoardUpdate = false;

            // The shared App.ActiveAuctionType wins. Without it, the first non-empty list is
            // chosen in the order mine, partner, finished; for example, no my-turn boards and
            // three partner boards selects Partner.
            AuctionType type;
            if (App.ActiveAuctionType.HasValue)
            {
                type = App.ActiveAuctionType.Value;
            }
            else
            {
                if (_myBoards.Count > 0)
                {
                    type = AuctionType.Mine;
                }
                else if (_partnerBoards.Count > 0)
                {
                    type = AuctionType.Partner;
                }
                else if (_finishedBoards.Count > 0)
                {
                    type = AuctionType.Finished;
                }
                else
                {
                    //remove only focus when no boards are visible, this is related to the issue where the user might have closed a board page, and when the number of active games are 0, the page remains focused
                    App.ActiveAuctionType = AuctionType.Mine;
                    // With no boards at all, the app switches to the new-board tab and returns
                    // without rebuilding Auctions.
                    await _navigationService.SelectTabAsync(nameof(NewBoardPage));
                    return;
                }
            }

            _currentType = type;
            // Written back so the next activation and other pages see the same tab.
            App.ActiveAuctionType = type;

            SetActiveAuctionTab(type);
            SetSource();
            await UpdateFinishedBoardsStats();

            // Cleared on the main thread once Auctions has been rebuilt.
            Device.BeginInvokeOnMainThread(() => { IsRefreshing = false; });
        }

        /// <summary>
        /// Reloads the data behind one tab and resets paging; downloadFinishedBoards has an effect
        /// only for the Finished tab.
        /// </summary>
        private async Task RefreshAuctionTabAsync(AuctionType activeAuctionType, bool downloadFinishedBoards = false)
        {
            _pageNumber = 0;
            _currentType = activeAuctionType;

            switch (activeAuctionType)
            {
                case AuctionType.Mine:
                case AuctionType.Partner:
                    // Mine and Partner come from the same service call, so refreshing either one
                    // rebuilds both lists.
                    await RefreshActiveBoardTabsAsync();
                    break;
                case AuctionType.Finished:
                    await RefreshFinishedBoardTabsAsync(downloadFinishedBoards);
                    break;
            }
        }

        /// <summary>
        /// Same fetch and split as SetupBoardsAsync, without the finished list or tab choice. A
        /// null result leaves the current lists unchanged.
        /// </summary>
        private async Task RefreshActiveBoardTabsAsync()
        {
            var boardResults = await _bid72Service.GetActiveBoardPreviewsAsync();
            if (boardResults == null)
            {
                return;
            }

            _myBoards.Clear();
            _partnerBoards.Clear();

            foreach (var result in boardResults.OrderByDescending(x => x.LastModified))
            {
                var board = new ActiveBoardPreviewViewModel(result);

                if (board.IsMyTurn)
                {
                    _myBoards.Add(board);
                }
                else
                {
                    _partnerBoards.Add(board);
                }
            }

            // The count and list rebuild are posted to the main thread because this method is also
            // reached from the socket message handler.
            Device.BeginInvokeOnMainThread(() =>
            {
                NumberOfMyBoards = _myBoards.Count;
                SetSource();
            });
        }

        /// <summary>
        /// Loads page 0 of the finished list, then on the main thread refreshes the unread counts
        /// and rebuilds Auctions. The posted work is not awaited, so callers continue before
        /// Auctions is rebuilt.
        /// </summary>
        private async Task RefreshFinishedBoardTabsAsync(bool downloadFinishedBoards)
        {
            _finishedBoards = await GetFinishedBoardsAsync(downloadFinishedBoards);
            Device.BeginInvokeOnMainThread(async () =>
            {
                await UpdateFinishedBoardsStats();
                SetSource();
            });
        }

        /// <summary>
        /// Reverses every subscription made in the constructor, so the event sources stop calling
        /// into this view model once it is destroyed.
        /// </summary>
        public override void Destroy()
        {
            IsActiveChanged -= HandleBoardsPageActivatingAsync;
            _signalRService.OnMessageReceived -= OnMessageReceived;
            MessagingCenter.Unsubscribe<BindableBase, int>(this, nameof(MessagingCenterEvents.RemoveBoard));
            _eventAggregator.GetEvent<NewBoardEvent>().Unsubscribe(_newBoardToken);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only a back navigation, such as returning from the filter page, resets paging and
            // picks up a returned filter, which reloads the finished list.
            if (parameters.GetNavigationMode() != NavigationMode.Back)
            {
                return;
            }

            _pageNumber = 0;
            if (!parameters.TryGetValue("filter", out BoardsFilter filter))
            {
                return;
            }

            ActiveBoardsFilter = filter;
            // No download is forced here; the new filter is applied to boards already stored
            // locally.
            await RefreshFinishedBoardTabsAsync(false);
        }

        /// <summary>
        /// Reads one page of finished boards from the local store using the current filter and
        /// search text. With loadMore the next page is appended to the list; otherwise page 0
        /// replaces it. Exceptions are sent to Crashes.TrackError and the displayed list is not
        /// rebuilt.
        /// </summary>
        private async Task LoadFinishedBoards(bool loadMore = false)
        {
            if (App.CurrentPlayer == null)
            {
                return;
            }

            try
            {
                if (loadMore)
                {
                    _pageNumber++;
                }
                else
                {
                    //reset the page number in order to give the possibility of another loadmore pagination in the future (since the last one removes the command for scrolling down)
                    _pageNumber = 0;
                }

                var models = await GetLocalFinishedBoardsByFilterAsync(ActiveBoardsFilter.Type, ActiveBoardsFilter.IncludeHidden);

                // Union puts the new page after the existing entries and skips any entry equal to
                // one already present.
                _finishedBoards = loadMore ? _finishedBoards.Union(models.Select(item => new FinishedBoardPreviewViewModel(item))).ToList() : models.Select(item => new FinishedBoardPreviewViewModel(item)).ToList();

                Device.BeginInvokeOnMainThread(() => { SetSource(); });
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// When the store is empty or forceDownload is set, downloads finished previews and merges
        /// them into the local store. It then returns page 0 of the filtered local data as view
        /// models. Any exception is tracked and gives an empty list, which empties the Finished
        /// tab.
        /// </summary>
        private async Task<List<FinishedBoardPreviewViewModel>> GetFinishedBoardsAsync(bool forceDownload = false)
        {
            // A full load of the finished list starts again from the first page.
            _pageNumber = 0;

            try
            {
                // The single | evaluates both operands, so CountAsync runs even when forceDownload
                // is already true.
                if ((await _finishedBoardRepository.CountAsync() == 0) | forceDownload)
                {
                    var results = await _bid72Service.GetFinishedBoardPreviewsAsync();

                    await UpsertFinishedBoardsAsync(results);
                }

                var models = await GetLocalFinishedBoardsByFilterAsync(ActiveBoardsFilter.Type, ActiveBoardsFilter.IncludeHidden);

                if (models == null)
                {
                    return new List<FinishedBoardPreviewViewModel>();
                }

                return models.Select(item => new FinishedBoardPreviewViewModel(item)).ToList();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                return new List<FinishedBoardPreviewViewModel>();
            }
        }

        /// <summary>
        /// Opens the filter page modally inside its own navigation page and passes the current
        /// filter; the chosen filter comes back through OnNavigatedTo on the back navigation. The
        /// search text is cleared once the navigation call completes.
        /// </summary>
        public ICommand ShowFilterCommand => new Command(async () =>
        {
            var navParams = new NavigationParameters
            {
                {"filter", ActiveBoardsFilter}
            };

            await _navigationService.NavigateAsync("BaseNavigationPage/" + nameof(FinishedBoardsFilterPage), navParams, true, true);

            SearchString = "";
        });

        /// <summary>
        /// If the filter shows hidden boards, the board stays listed and is marked hidden;
        /// otherwise it is removed from both Auctions and the finished list. In both cases the
        /// hidden state is stored and the counts are recomputed, because they depend on
        /// IncludeHidden. Boards that are already hidden, and parameters that are not board
        /// previews, are ignored.
        /// </summary>
        public ICommand HideFinishedBoardCommand => new Command(async parameter =>
        {
            var boardPreview = parameter as BoardPreviewViewModel;

            if (boardPreview == null)
            {
                return;
            }

            if (boardPreview.FinishedBoard.IsHidden)
            {
                return;
            }

            if (ActiveBoardsFilter.IncludeHidden)
            {
                boardPreview.FinishedBoard.IsHidden = true;
            }
            else
            {
                Auctions.Remove(boardPreview);
                _finishedBoards.Remove(boardPreview.FinishedBoard);
            }

            await _finishedBoardRepository.HideBoardAsync(boardPreview.FinishedBoard.BoardId);
            await UpdateFinishedBoardsStats();
        });

        /// <summary>
        /// Unhiding is allowed only while hidden boards are shown, since otherwise no hidden board
        /// is in the list. The repository is updated before the item's flag.
        /// </summary>
        public ICommand UnhideFinishedBoardCommand => new Command(async parameter =>
        {
            var viewModel = parameter as BoardPreviewViewModel;

            if (viewModel == null)
            {
                return;
            }

            if (!viewModel.FinishedBoard.IsHidden)
            {
                return;
            }

            if (!ActiveBoardsFilter.IncludeHidden)
            {
                return;
            }

            await _finishedBoardRepository.UnHideBoard(viewModel.FinishedBoard.BoardId);

            viewModel.FinishedBoard.IsHidden = false;

            await UpdateFinishedBoardsStats();
        });

        /// <summary>
        /// Marks every stored finished board as visible, then reloads page 0 of the finished list
        /// under the current filter.
        /// </summary>
        public ICommand ShowAllFinishedBoardsCommand => new Command(async () =>
        {
            IsRefreshing = true;

            await _finishedBoardRepository.ShowAllBoards();
            await RefreshFinishedBoardTabsAsync(false);

            IsRefreshing = false;
        });

        /// <summary>
        /// Marks every stored finished board as hidden, then reloads page 0 so the list reflects
        /// the current IncludeHidden setting.
        /// </summary>
        public ICommand HideAllFinishedBoardsCommand => new Command(async () =>
        {
            IsRefreshing = true;

            await _finishedBoardRepository.HideAllBoards();
            await RefreshFinishedBoardTabsAsync(false);

            IsRefreshing = false;
        });

        /// <summary>
        /// Searches the local finished store from page 0, using the text already bound to
        /// SearchString; it needs a signed-in player and a filter.
        /// </summary>
        public ICommand SearchStringChangedCommand => new Command(async () =>
        {
            if (App.CurrentPlayer == null)
            {
                return;
            }

            if (ActiveBoardsFilter == null)
            {
                return;
            }

            IsBusy = true;

            await LoadFinishedBoards();

            IsBusy = false;
        });

        /// <summary>
        /// Updates the shared active type and the visibility flags before loading, so the tab
        /// switches at once and then fills. Reselecting the current tab does nothing.
        /// </summary>
        public ICommand AuctionTypeSelectCommand => new Command<AuctionType>(async auctionType =>
        {
            if (auctionType == _currentType)
            {
                return;
            }

            AnalyticsEvent.SelectAuctionTab(auctionType.ToString());

            _currentType = auctionType;
            App.ActiveAuctionType = auctionType;
            SetActiveAuctionTab(auctionType);

            IsRefreshing = true;
            await RefreshAuctionTabAsync(_currentType);
            IsRefreshing = false;
        });

        /// <summary>
        /// Appends the next page. CanExecute allows it only on the Finished tab while PAGE_SIZE *
        /// (_pageNumber + 1) is below the filtered total. For example, with 41 matches pages 0, 1
        /// and 2 load (20 &lt; 41, 40 &lt; 41), and then 60 &lt; 41 fails and the command is
        /// disabled.
        /// </summary>
        public ICommand LoadMoreCommand => new Command(async () =>
        {
            IsBusy = true;

            await LoadFinishedBoards(true);

            IsBusy = false;
        }, () => ShowFinishedAuctionsList && (PAGE_SIZE * (_pageNumber + 1)) < _filteredBoardCount);

        /// <summary>
        /// Opens the tapped board. For a finished board it then tells the service if the board had
        /// never been opened, marks it as opened and stores the observed state together with its
        /// NewChat flag. CanExecute is false while busy.
        /// </summary>
        public ICommand SelectAuctionCommand => new Command<BoardPreviewViewModel>(async board =>
        {
            //setting this to true will prevent the board from being pushed again when double clicking
            IsBusy = true;

            try
            {
                AnalyticsEvent.OpenBoard(App.ActiveAuctionType?.ToString());

                await OpenBoardPageAsync(board);

                // NotifyBoardOpenedAsync must run before IsUnopened is cleared, because it skips
                // the service call for boards that are already opened.
                if (!board.IsActiveBoard)
                {
                    await NotifyBoardOpenedAsync(board.FinishedBoard);

                    board.FinishedBoard.IsUnopened = false;
                    await _finishedBoardRepository.ObserveBoard(board.FinishedBoard.BoardId, board.FinishedBoard.NewChat);
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }

            // Reached after errors as well, because the catch does not rethrow, so the command
            // becomes usable again.
            IsBusy = false;
        }, model => !IsBusy);

        /// <summary>
        /// Pull-to-refresh reloads the current tab and forces a finished download. It reads
        /// App.ActiveAuctionType.Value, so a tab must already have been chosen.
        /// </summary>
        public ICommand RefreshCommand =>
            new Command(async () =>
            {
                IsRefreshing = true;
                await RefreshAuctionTabAsync(App.ActiveAuctionType.Value, true);
                IsRefreshing = false;
            });

        /// <summary>
        /// Puts the list for _currentType into a new Auctions collection and recomputes the
        /// new-message markers of both active tabs; the finished marker is set in
        /// UpdateFinishedBoardsStats instead.
        /// </summary>
        private void SetSource()
        {
            Auctions.Clear();
            switch (_currentType)
            {
                case AuctionType.Finished:
                    Auctions = _finishedBoards.Select(BoardPreviewViewModel.CreateFinishedBoardModel).ToObservableCollection();
                    break;

                case AuctionType.Mine:
                    Auctions = _myBoards.Select(BoardPreviewViewModel.CreateActiveBoardModel).ToObservableCollection();
                    break;

                case AuctionType.Partner:
                    Auctions = _partnerBoards.Select(BoardPreviewViewModel.CreateActiveBoardModel).ToObservableCollection();
                    break;
            }

            MyTurnHasNewMessage = _myBoards.Any(x => x.NewChat);
            PartnerHasNewMessage = _partnerBoards.Any(x => x.NewChat);
        }

        /// <summary>
        /// Queries one page with the filter type, search text, date range, hidden flag and order,
        /// skipping _pageNumber * PAGE_SIZE rows and taking PAGE_SIZE. It records the total match
        /// count for paging and maps each row to FinishedBoardPreview with AutoMapper's static
        /// Mapper.
        /// </summary>
        private async Task<List<FinishedBoardPreview>> GetLocalFinishedBoardsByFilterAsync(BoardFilterType boardFilter, bool includeHidden)
        {
            var chunk = await _finishedBoardsService.GetBoards(boardFilter, SearchString, ActiveBoardsFilter.From, ActiveBoardsFilter.To, includeHidden, ActiveBoardsFilter.Order, _pageNumber * PAGE_SIZE, PAGE_SIZE);

            _filteredBoardCount = chunk.TotalCount;

            var items = new List<FinishedBoardPreview>();

            items.AddRange(chunk.Boards.Select(Mapper.Map<FinishedBoardPreview>));

            return items;
        }

        /// <summary>
        /// Only Bid and Chat messages cause a reload, and only while this tab is visible; other
        /// message types are ignored. A board id that is not an integer ends the refresh without
        /// loading anything.
        /// </summary>
        private async void OnMessageReceived(object sender, ChatMessage message)
        {
            switch (message.WebSocketMessageType)
            {
                case WebSocketMessageType.Bid:
                case WebSocketMessageType.Chat:
                    if (!IsActive)
                    {
                        //return if the boards page is not visible, the boards are refreshed when the page is activated again
                        return;
                    }

                    IsRefreshing = true;

                    if (!int.TryParse(message.BoardId, out var boardId))
                    {
                        IsRefreshing = false;
                        return;
                    }

                    // A change to a finished board triggers a fresh download of the finished
                    // previews, so the local store reflects it.
                    if (await _bid72Service.IsFinishedBoardAsync(boardId))
                    {
                        //refresh the finished tab if the updated board id belongs to a finished board
                        await RefreshFinishedBoardTabsAsync(true);

                        //only refrech the active boards if it was not the finished boards tab that was refreshed earlier
                        if (App.ActiveAuctionType != AuctionType.Finished)
                        {
                            await RefreshActiveBoardTabsAsync();
                        }
                    }
                    else
                    {
                        await RefreshActiveBoardTabsAsync();
                    }

                    IsRefreshing = false;
                    break;
            }
        }

        /// <summary>
        /// Both figures use IncludeHidden, so they match what the current filter can show; callers
        /// run this again after any hide, unhide, open or reload.
        /// </summary>
        private async Task UpdateFinishedBoardsStats()
        {
            NumberOfUnreadFinishedBoards = await _finishedBoardRepository.GetUnreadBoardsCount(ActiveBoardsFilter.IncludeHidden);
            FinishedHasNewMessage = await _finishedBoardRepository.HasUnreadMessageAsync(ActiveBoardsFilter.IncludeHidden);
        }

        /// <summary>
        /// Collects the ids the board page can step through. For a finished board these are the
        /// finished boards with the same opened state as the tapped one; for example, tapping an
        /// unopened board when 2 of 5 are unopened passes those 2 ids. For an active board it is
        /// that turn's whole list. The finished list is checked first, and App.ActiveAuctionType is
        /// set to the list the board was found in.
        /// </summary>
        private async Task OpenBoardPageAsync(BoardPreviewViewModel boardPreview)
        {
            var boardId = boardPreview.IsActiveBoard ? boardPreview.ActiveBoard.BoardId : boardPreview.FinishedBoard.BoardId;
            int[] boardIds;
            var isFinishedAuction = false;

            if (_finishedBoards.Any(item => item.BoardId == boardId))
            {
                var isUnOpenedBoard = boardPreview.FinishedBoard.IsUnopened;

                boardIds = _finishedBoards.Where(item => item.IsUnopened == isUnOpenedBoard).Select(item => item.BoardId).ToArray();
                App.ActiveAuctionType = AuctionType.Finished;

                isFinishedAuction = true;
            }
            else if (_myBoards.Any(item => item.BoardId == boardId))
            {
                boardIds = _myBoards.Select(item => item.BoardId).ToArray();
                App.ActiveAuctionType = AuctionType.Mine;
            }
            else
            {
                boardIds = _partnerBoards.Select(item => item.BoardId).ToArray();
                App.ActiveAuctionType = AuctionType.Partner;
            }

            var navigationParameters = new NavigationParameters
            {
                {"BoardIds", boardIds}, //Always pass the board ids of the list along to be able to navigate between boards
                {"BoardIdToOpen", boardId},
                {"FinishedAuction", isFinishedAuction}
            };

            await _navigationService.NavigateAsync(nameof(BoardPage), navigationParameters);
        }

        /// <summary>
        /// Sets the flag that triggers the light refresh on the next activation, then calls the
        /// service only for boards that are still unopened.
        /// </summary>
        private async Task NotifyBoardOpenedAsync(FinishedBoardPreviewViewModel finishedBoard)
        {
            FinishedBoardHasBeenOpened = true;

            if (!finishedBoard.IsUnopened)
            {
                return;
            }

            await _bid72Service.ObserveFinishedBoardAsync(finishedBoard.BoardId);
        }

        /// <summary>
        /// Exactly one flag ends up true; an AuctionType outside these three values would leave all
        /// three false.
        /// </summary>
        private void SetActiveAuctionTab(AuctionType auctionType)
        {
            ShowMyTurnAuctionsList = auctionType == AuctionType.Mine;
            ShowPartnersTurnAuctionsList = auctionType == AuctionType.Partner;
            ShowFinishedAuctionsList = auctionType == AuctionType.Finished;
        }

        /// <summary>
        /// Merges downloaded finished previews into the local store. Rows whose BoardId already
        /// exists are overwritten, keeping their database Id and local IsHidden, and the rest are
        /// inserted in one batch. Null or empty input changes nothing.
        /// </summary>
        private async Task UpsertFinishedBoardsAsync(FinishedBoardPreviewDto[] boards)
        {
            if (boards == null || boards.Any() == false)
            {
                return;
            }

            //fetch all corresponding database entities using the boardids to determine if they should be updated or inserted
            var boardIds = boards.Select(item => item.BoardId).ToArray();
            var existingBoards = await _finishedBoardRepository.GetAsync(boardIds);
            var existingBoardIds = existingBoards.Select(item => item.BoardId).ToArray();

            //update all existing entities
            var toUpdate = new List<Board>();

            foreach (var existingBoard in existingBoards)
            {
                //find the corresponding finished board that has to be updated based in the existing board entity
                var preview = boards.FirstOrDefault(item => item.BoardId == existingBoard.BoardId);

                if (preview != null)
                {
                    //update the database entity
                    var entity = Mapper.Map<Board>(preview);

                    //important to keep the database id
                    entity.Id = existingBoard.Id;

                    //keep the locally stored hidden state
                    entity.IsHidden = existingBoard.IsHidden;

                    //prepare the entity for updating
                    toUpdate.Add(entity);
                }
            }

            //execute the updates in one bulk operation
            if (toUpdate.Any())
            {
                await _finishedBoardRepository.UpdateRangeAsync(toUpdate);
            }

            //insert all new finishedboards received
            var toInsert = boards.Where(item => !existingBoardIds.Contains(item.BoardId)).ToArray();

            // New rows are built with ToModel rather than AutoMapper, so they start with whatever
            // IsHidden value that mapping gives.
            var entities = new List<Board>();
            foreach (var item in toInsert)
            {
                //fetch the corresponding model entity
                var model = item.ToModel<Board>();

                //update the entities list with the insert model entity
                entities.Add(model);
            }

            //execute the batch insertion
            if (entities.Any())
            {
                await _finishedBoardRepository.AddRangeAsync(entities);
            }
        }
    }
}
