/*
 * View model for a page where the player picks a bridge partner, either a connected partner or a
 * guru, or searches for one by nickname or email, or invites a new player by email. OnNavigatedTo
 * reads navigation parameters into three mode fields and then GetPartners loads the partner and
 * guru lists into GroupedPartners for the grouped list view. Every selection path (tapping a row,
 * a search hit, an invitation) ends in StartNewAuction. That method uses the mode fields to buy a
 * magazine contest, create a new board, or pass the partner id back to the calling page. IsBusy is
 * shared by all paths and gates the search and select commands.
 */
using AutoMapper;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Models;
using DorraNor.DAL.Repositories;
using DorraNor.DTOs;
using DorraNor.Events;
using DorraNor.Extensions;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using DorraNor.Models.Navigation;
using DorraNor.Views.Popups;
using Microsoft.AppCenter.Crashes;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Prism.Services;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// Both OnNavigatedTo and OnAppearing call GetPartners. Each call rebuilds GroupedPartners from
    /// scratch, so repeated loads replace the list instead of appending to it.
    /// </summary>
    public class SelectPartnerPageViewModel : BindableBase, INavigationAware, INavigatedAware, ILifeCycleAware
    {
        private readonly INavigationService _navigationService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IPageDialogService _dialogService;
        private readonly IFinishedBoardRepository _finishedBoardRepository;
        private readonly IBid72Service _bid72Service;
        /// <summary>
        /// Set from the "buyAction" navigation parameter. When true, StartNewAuction hands the
        /// chosen partner to BuyMagazine, which needs _magazineContest to have been set in the same
        /// navigation.
        /// </summary>
        private bool _buyAction;
        /// <summary>
        /// OnNavigatedTo never clears this, so a value from an earlier navigation stays until a new
        /// one arrives. When set, gurus are filtered by difficulty and board requests pass
        /// isFromTopics as true.
        /// </summary>
        private SelectedTopicsModel _selectedTopicsModel;
        /// <summary>
        /// Reset to true on every OnNavigatedTo. When false and not buying, the chosen partner's id
        /// is returned to the previous page instead of creating a board.
        /// </summary>
        private bool _newAuction = true;
        /// <summary>
        /// Filled by GetSearchPartners once an unknown search text passes the email checks.
        /// StartBiddingCommand then uses it to send the invitation.
        /// </summary>
        private string _newPlayerEmail = "";
        private Belnolin.Core.Shared.Models.MagazineContest _magazineContest;

        public SelectPartnerPageViewModel(INavigationService navigationService,
            IEventAggregator eventAggregator,
            IPageDialogService dialogService,
            IFinishedBoardRepository finishedBoardRepository,
            IBid72Service bid72Service)
        {
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            _finishedBoardRepository = finishedBoardRepository;
            _bid72Service = bid72Service;
        }


        /// <summary>
        /// The property builds a new Command on every read, so CanExecute is evaluated afresh each
        /// time a binding re-reads it. A null current player counts as licensed. Trimming writes
        /// back to PartnerName, so the search and the "#n#" board-number check in StartNewAuction
        /// both see the trimmed text. GetSearchPartners has no handler of its own, so IsBusy is
        /// cleared here when it fails.
        /// </summary>
        public ICommand SearchPartnerCommand =>
            new Command(async () =>
            {
                if (!string.IsNullOrEmpty(PartnerName))
                {
                    PartnerName = PartnerName.Trim();
                    try
                    {
                        await GetSearchPartners();
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                        IsBusy = false;
                    }
                }
            }, () => !IsBusy && (App.CurrentPlayer?.HasValidLicense ?? true));

        public ICommand GuruHelpCommand =>
           new Command(async () =>
           {
               await _navigationService.NavigateAsync("GurusHelpPage");
           });

        /// <summary>
        /// A null item or a PlayerId of 0 throws, and the throw is caught and reported at once, so
        /// nothing else happens. IsFromGuruSelection is true only for rows built from the guru
        /// list, and it sends the request down the guru board path.
        /// </summary>
        public ICommand SelectPartnerCommand =>
            new Command<AppPlayerModel>(async (AppPlayerModel partnerItem) =>
            {
                try
                {
                    if (partnerItem is null || partnerItem.PlayerId == 0)
                    {
                        throw new ArgumentNullException("Partner item was null");
                    }
                    await StartNewAuction(partnerItem, partnerItem.IsFromGuruSelection);
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }, (player) => !IsBusy && (App.CurrentPlayer?.HasValidLicense ?? true));

        /// <summary>
        /// The server call runs first, then the local repository hides that partner's finished
        /// boards. If either awaited call throws, the in-memory lists are left unchanged. The
        /// partner group is found by its literal name "Partners", which GetPartners uses
        /// unlocalized. The player is removed both from that bound group and, matched by id, from
        /// _partnerItems so later searches do not find them. CanExecute refuses guru rows.
        /// </summary>
        public ICommand HidePartnerCommand =>
            new Command<AppPlayerModel>(async (AppPlayerModel player) =>
            {
                IsBusy = true;
                try
                {
                    await _bid72Service.DisablePartnershipVisibilityAsync(player.PlayerId);
                    await _finishedBoardRepository.HideBoardsByPartner(player.PlayerId);

                    var connectedPartners = GroupedPartners.Where(item => !item.IsGuru)
                                            .FirstOrDefault(item => item.GroupName == "Partners");
                    connectedPartners?.Remove(player);

                    var removePlayer = _partnerItems.FirstOrDefault(item => item.PlayerId == player.PlayerId);
                    _partnerItems.Remove(removePlayer);

                    RaisePropertyChanged("GroupedPartners");
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
                IsBusy = false;
            }, (player) => player?.IsGuru != true && (App.CurrentPlayer?.HasValidLicense ?? true));

        /// <summary>
        /// Runs after GetSearchPartners has stored _newPlayerEmail and FirstName from the
        /// confirmation popup. A null result from the invitation shows an error. On success, the
        /// board is started first and only then are the input fields cleared.
        /// </summary>
        public ICommand StartBiddingCommand =>
            new Command(async () =>
            {
                try
                {
                    IsBusy = true;
                    PlayerModel newPlayerModel = await _bid72Service.InviteNewPlayer(FirstName, _newPlayerEmail);

                    if (newPlayerModel is null)
                    {
                        ServerResponse = @"please enter valid email address";
                        NotValidNickName = true;
                    }
                    else
                    {
                        await StartNewAuction(newPlayerModel);
                        FirstName = string.Empty;
                        FirstNameExplanation = string.Empty;
                        PartnerName = string.Empty;
                    }

                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
                finally
                {
                    IsBusy = false;
                }
            }, () => (App.CurrentPlayer?.HasValidLicense ?? true));

        /// <summary>
        /// Picks one of three modes in priority order: buying, a new board, or returning the
        /// partner. A search text such as "#1234#" has every '#' removed, giving "1234", so board
        /// 1234 is requested directly. "#abc#" or a lone "#" fails to parse and leaves boardNr at
        /// 0. A negative number such as "#-5#" is not above 0 either, so all of these fall through
        /// to the guru or normal request.
        /// </summary>
        private async Task StartNewAuction(PlayerModel playerModel, bool fromGuruSelection = false)
        {
            try
            {
                IsBusy = true;
                var navigationParams = new NavigationParameters();
                if (_buyAction)
                {
                    await BuyMagazine(playerModel);
                }
                else if (_newAuction)
                {
                    int boardNr = 0;

                    if(!string.IsNullOrEmpty(PartnerName) && PartnerName.StartsWith("#") && PartnerName.EndsWith("#"))
                    {
                        int.TryParse(PartnerName.Replace("#", string.Empty), out boardNr);
                    }

                    bool isFromTopics = _selectedTopicsModel != null;
                    CreateBoardResponse response;

                    if(boardNr > 0)
                    {
                        response = await _bid72Service.GetNewBoardByNumberAsync(playerModel.PlayerId, boardNr);
                    }
                    else if(fromGuruSelection)
                    {
                        response = await _bid72Service.GetNewBoardWithGuruAsync(playerModel.PlayerId, isFromTopics);
                    }
                    else
                    {
                        response = await _bid72Service.GetNewBoardAsync(playerModel.PlayerId, isFromTopics);
                    }

                    // Only a board-number request gets this specific alert when no board comes
                    // back.
                    if (boardNr > 0 && response.NewBoard == null)
                    {
                        await _dialogService.DisplayAlertAsync("Oops..", "Invalid boardnumber or id specified", "Ok");
                        return;
                    }

                    // A value in MaxBoards means the active-board limit with that guru is reached.
                    // This is checked before the new board is read.
                    if (response.MaxBoards.HasValue)
                    {
                        await _dialogService.DisplayAlertAsync("Oops..", $"The maximum number of {response.MaxBoards} active boards with Guru {response.GuruName} has been exceeded.", "Ok");
                        return;
                    }
                    
                    // A positive board number means a board was created. The board is converted to
                    // a DTO, the BoardsPage tab is selected, the DTO is published under "NewBoard"
                    // through NewBoardEvent, and then the navigation stack is popped to the root.
                    if (response.NewBoard.Number > 0)
                    {
                        var dto = response.NewBoard.ToModel<ActiveBoardDto>();
                        navigationParams.Add("NewBoard", dto);
                        await _navigationService.SelectTabAsync("BoardsPage");
                        _eventAggregator.GetEvent<NewBoardEvent>().Publish(navigationParams);
                        await _navigationService.GoBackToRootAsync();
                    }
                    else
                    {
                        await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Alert"],
                            LocalizationResourceManager.Instance["BoardError"],
                            LocalizationResourceManager.Instance["OK"]);
                    }
                }
                else
                {
                    // The previous page receives the partner under "PartnerId". No board is
                    // created in this mode.
                    navigationParams.Add("PartnerId", playerModel.PlayerId);
                    await _navigationService.GoBackAsync(navigationParams);
                }
            }
            catch(Exception ex)
            {
                // Failures are reported and swallowed. The finally block clears IsBusy on every
                // exit, including the early returns after alerts.
                Crashes.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Computes the new balance up front from the current points minus the price: 50 points and
        /// a price of 20 give 30. That value is sent only after both the purchase and the board
        /// assignment succeed. The method returns as soon as the popup is pushed, so
        /// StartNewAuction clears IsBusy while the popup is still open. The purchase itself runs
        /// later in OKAction, outside that try/catch.
        /// </summary>
        private async Task BuyMagazine(PlayerModel playerModel)
        {
            var newBidPoint = App.CurrentPlayer.BidPoints - _magazineContest.price;
            var buyMagazineContest = new Belnolin.Core.Shared.Models.BuyMagazineContest();
            buyMagazineContest.player1id = App.CurrentPlayer.PlayerId;
            buyMagazineContest.player2id = playerModel.PlayerId;
            buyMagazineContest.eventroundid = _magazineContest.eventroundid;
            var vm = Mapper.Map<FinishedTopicInformationPopupViewModel>(_magazineContest);
            vm.currentPlayerBidPoints = App.CurrentPlayer.BidPoints;
            vm.partner = playerModel.PlayerName;
            var popup = new ConfirmPurchaseTopicPopup(vm);
            await PopupNavigation.Instance.PushAsync(popup);
            // The handlers are attached after PushAsync completes. At each server step an empty
            // message means success and a non-empty message is shown as the failure text. A null
            // purchase result shows nothing.
            vm.OKAction = async() =>
            {
                Belnolin.Core.Shared.Models.BuyMagazineContest tradePointResult = await _bid72Service.BuyMagazineContest(buyMagazineContest);
                var btnOKText = LocalizationResourceManager.Instance["OK"];
                if (tradePointResult != null)
                {                   
                    if (string.IsNullOrEmpty(tradePointResult.message))
                    {
                        var dealboardNumbersResponse = await _bid72Service.GetDealboardNumbers(tradePointResult);
                        if (string.IsNullOrEmpty(dealboardNumbersResponse.message))
                        {
                            await _bid72Service.UpdateBidPoints(newBidPoint);
                            await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Purchase_completed"],
                                LocalizationResourceManager.Instance["board_success_msg"]+" "+ _magazineContest.dealsetcode,
                                btnOKText);
                        }
                        else
                        {
                            await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["board_assignment_failed"],
                            dealboardNumbersResponse.message,
                            btnOKText);
                        }
                    }
                    else 
                    {
                        await _dialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["purchase_failed"],
                        tradePointResult.message,
                        btnOKText);
                    }
                }
            };
            // Cancelling does nothing further.
            vm.CancelAction = () =>
            {
                return;
            };
        }

        /// <summary>
        /// Loads connected partners, then gurus; a null guru result becomes an empty list. With
        /// topics selected, only gurus whose level is among the ticked difficulties are kept. If no
        /// difficulty is ticked, the filter list is empty and every guru is dropped.
        /// </summary>
        private async Task GetPartners()
        {
            try
            {
                IsBusy = true;
                List<PlayerModel> playerModels =  await _bid72Service.GetConnectedPartners();
                _partnerItems = playerModels;
                var guruResult = await _bid72Service.GetGurus();
                List<PlayerModel> guruModels = guruResult?.Players?.ToList() ?? new List<PlayerModel>();
                if(_selectedTopicsModel is not null)
                {
                    var robotPlayersFilter = new List<DifficultyLevel>();
                    if(_selectedTopicsModel.ExpertDifficultySelected)
                    {
                        robotPlayersFilter.Add(DifficultyLevel.Expert);
                    }
                    if(_selectedTopicsModel.IntermediateDifficultySelected)
                    {
                        robotPlayersFilter.Add(DifficultyLevel.Intermediate);
                    }
                    if (_selectedTopicsModel.StarterDifficultySelected)
                    {
                        robotPlayersFilter.Add(DifficultyLevel.Starter);
                    }
                    guruModels = guruModels.Where(item => robotPlayersFilter.Contains(item.GuruLevel))
                        .ToList();
                }
                _guruItems = guruModels;
                // A new collection replaces the bound one. The partner group keeps the literal
                // name that HidePartnerCommand looks up, while the guru header is localized.
                GroupedPartners = new ObservableCollection<GroupedPlayerModel>();
                GroupedPlayerModel partners = new GroupedPlayerModel
                {
                    GroupName = "Partners",
                    IsGuru = false
                };

                GroupedPlayerModel gurus = new GroupedPlayerModel
                {
                    GroupName = LocalizationResourceManager.Instance[ "Gurus"],
                    IsGuru = true
                };

                // Each PlayerModel is mapped by the static AutoMapper Mapper into a new
                // AppPlayerModel for display.
                foreach (var item in _partnerItems.Select(Mapper.Map<AppPlayerModel>))
                {
                     partners.Add(item);
                }
                foreach (var item in _guruItems.Select(Mapper.Map<AppPlayerModel>))
                {
                    // This flag is what later routes a selected row to the guru board request.
                    item.IsFromGuruSelection = true;
                    gurus.Add(item);
                }
                 GroupedPartners.Add(partners);
                
                // The guru section is added only when the current player is known and is not a
                // guru. The partner section is always added.
                if (App.CurrentPlayer != null && !App.CurrentPlayer.IsGuru)
                {                    
                    GroupedPartners.Add(gurus);
                }

                IsBusy = false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                IsBusy = false;
            }
        }

        #region Implement INavigationAware
        /// <summary>
        /// The search text is lowercased once. It is rejected if it equals the player's own email
        /// or nickname, ignoring case. Otherwise it is matched exactly against connected partners'
        /// lowercased email or nickname. A miss goes to the server search, and a server miss is
        /// treated as a possible new player's email. A hit among connected partners starts the
        /// board directly.
        /// </summary>
        private async Task GetSearchPartners()
        {
            IsBusy = true;
            ServerResponse = "";
            NotValidNickName = false;
            var searchKeyword = PartnerName.ToLower();
            if (App.CurrentPlayer.Email.Equals(searchKeyword, StringComparison.CurrentCultureIgnoreCase) ||
                App.CurrentPlayer.NickName.Equals(searchKeyword, StringComparison.CurrentCultureIgnoreCase))
            {
                ServerResponse = string.Format(LocalizationResourceManager.Instance["NickNameNotAllowed"], PartnerName);
                NotValidNickName = true;
            }
            else if (!_partnerItems.Any(p => p.Email.ToLower() == searchKeyword || p.NickName.ToLower() == searchKeyword))
            {
                PlayerModel newPlayerModel = await _bid72Service.SearchPartners(PartnerName);

                if (newPlayerModel != null)
                {
                    await StartNewAuction(newPlayerModel);
                }
                else
                {
                    // The text must be word characters, dots or hyphens, then '@', then a domain
                    // label, then one or more dot segments of at least two word characters each.
                    // An address whose last segment has a single character does not match.
                    Regex rx = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");

                    //new player should enter full name
                    if (rx.Match(PartnerName).Success)
                    {
                        //check email is valid
                        if (!await _bid72Service.IsEmailValidAsync(PartnerName))
                        {
                            ServerResponse = string.Format(LocalizationResourceManager.Instance["EmailNotValid"], PartnerName);
                            NotValidNickName = true;
                        }
                        else
                        {
                            _newPlayerEmail = PartnerName;
                            FirstNameExplanation = string.Format(LocalizationResourceManager.Instance["FirstNameExplanation"], PartnerName);
                            FirstName = await ConfirmationsHelper.ConfirmPartnerInvitationAsync(PartnerName);
                            // A cancelled popup gives no name, and then no one is invited.
                            // Execute does not await the async body, so this method carries on
                            // while the invitation is still pending. CanExecute is not checked
                            // here.
                            if (FirstName != null)
                            {
                                StartBiddingCommand.Execute(null);
                            }
                        }
                    }
                    else
                    {
                        ServerResponse = string.Format(LocalizationResourceManager.Instance["UnknownNickName"], PartnerName);
                        NotValidNickName = true;
                    }
                }
            }
            else
            {
                // For a connected partner, the partner's own IsGuru flag decides the guru board
                // path.
                var foundPlayer = _partnerItems.FirstOrDefault(p => p.Email.ToLower() == searchKeyword || p.NickName.ToLower() == searchKeyword);
                if (foundPlayer != null)
                {
                    //connected partner
                    await StartNewAuction(foundPlayer, foundPlayer.IsGuru);
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Messages and mode flags are reset on every arrival. When "buyAction" is true, the
        /// contest is read and the "NewAuction" and "SelectedTopicsModel" keys are ignored. Each
        /// optional key is checked for null before it is cast.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            ServerResponse = "";
            NotValidNickName = false;
            _newAuction = true;
            _buyAction = false;

            if (parameters is not null && parameters.Count > 0)
            {
                if(parameters["buyAction"] is not null)
                {
                    _buyAction = (bool) parameters["buyAction"];
                }
                if(_buyAction)
                {
                    _magazineContest = (Belnolin.Core.Shared.Models.MagazineContest)parameters["SelectedMagazineModel"];
                }
                else
                {
                    if (parameters["NewAuction"] != null)
                    {
                        _newAuction = (bool)parameters["NewAuction"];
                    }

                    if (parameters["SelectedTopicsModel"] is not null)
                    {
                        _selectedTopicsModel = (SelectedTopicsModel)parameters["SelectedTopicsModel"];
                    }
                }
            }

            await GetPartners();
        }

        /// <summary>
        /// The intro text is a localized format with the localized "FirstName" string inserted. The
        /// partner list is reloaded only when a current player exists.
        /// </summary>
        public async Task OnAppearing()
        {
            if (App.CurrentPlayer != null)
            {
                SelectPartnerIntroText = String.Format(LocalizationResourceManager.Instance["SelectPartnerIntroText"], LocalizationResourceManager.Instance["FirstName"]);
                await GetPartners();
            }
        }

        public Task OnDisappearing()
        {
            return Task.CompletedTask;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
        #endregion

        /// <summary>
        /// Besides IsBusy itself, change notices are raised for the search and select command
        /// properties. Bindings then fetch new Command instances whose CanExecute reads the new
        /// IsBusy value. The hide and start-bidding commands are not refreshed this way.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                RaisePropertyChanged(nameof(SearchPartnerCommand));
                RaisePropertyChanged(nameof(SelectPartnerCommand));
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Bound to the grouped list. GetPartners replaces it wholesale, while HidePartnerCommand
        /// edits the partner group in place.
        /// </summary>
        public ObservableCollection<GroupedPlayerModel> GroupedPartners
        {
            get => _groupedPartners;
            set => SetProperty(ref _groupedPartners, value);
        }

        /// <summary>
        /// Holds the error text shown under the search box. It is set together with
        /// NotValidNickName and cleared at the start of each search and each arrival.
        /// </summary>
        public string ServerResponse
        {
            get => _serverResponse;
            set => SetProperty(ref _serverResponse, value);
        }

        public bool NotValidNickName
        {
            get => _notValidNickName;
            set
            {
                if (_notValidNickName == value) return;
                _notValidNickName = value;
                RaisePropertyChanged(nameof(NotValidNickName));
            }
        }

        public string SelectPartnerIntroText
        {
            get => _selectPartnerIntroText;
            set => SetProperty(ref _selectPartnerIntroText, value);
        }

        /// <summary>
        /// Set to true only by InviteFriendCommand. Nothing in this class sets it back to false.
        /// </summary>
        public bool PartnersVisible
        {
            get => _partnersVisible;
            set
            {
                if (_partnersVisible == value) return;
                _partnersVisible = value;                
                RaisePropertyChanged(nameof(PartnersVisible));
            }
        }

        public string PartnerName
        {
            get => _partnerName;
            set => SetProperty(ref _partnerName, value);
        }
        public string FirstNameExplanation
        {
            get => _firstNameExplanation;
            set => SetProperty(ref _firstNameExplanation, value);
        }

        /// <summary>
        /// Holds the name returned by the invitation popup, where null means the popup was
        /// cancelled. StartBiddingCommand sends it with the invitation and clears it afterwards.
        /// </summary>
        public string FirstName
        {
            get => _firstName;
            set => SetProperty(ref _firstName, value);
        }

        public ICommand InviteFriendCommand =>
                new Command(() =>
                {
                    
                    PartnersVisible = true;
                    
                }, () => (App.CurrentPlayer?.HasValidLicense ?? true));

        /// <summary>
        /// The guru's level is passed under "GuruLevel". Unlike the other commands, CanExecute
        /// requires a known current player who is not a guru.
        /// </summary>
        public ICommand OpenGuruInfo =>
          new Command<PlayerModel>(async(PlayerModel guru)  =>
          {
              NavigationParameters navigationParams = new NavigationParameters
              {
                  { "GuruLevel", guru.GuruLevel }
              };

              await _navigationService.NavigateAsync("GuruExplanationPage", navigationParams);
          }, (PlayerModel guru) => App.CurrentPlayer != null && !App.CurrentPlayer.IsGuru);

        /// <summary>
        /// The connected-partner list loaded by GetPartners. GetSearchPartners matches searches
        /// against it and HidePartnerCommand removes entries from it.
        /// </summary>
        private List<PlayerModel> _partnerItems
        {
            get => _partnerItemList;
            set => SetProperty(ref _partnerItemList, value);
        }

        /// <summary>
        /// Holds the gurus after the difficulty filter. It is kept only as the source for the guru
        /// group.
        /// </summary>
        private List<PlayerModel> _guruItems
        {
            get => _guruItemList;
            set => SetProperty(ref _guruItemList, value);
        }

        #region Private Members
        private bool _isBusy;
        private ObservableCollection<GroupedPlayerModel> _groupedPartners;
        
        private string _serverResponse;
        private bool _notValidNickName;
        private string _selectPartnerIntroText;
        private bool _partnersVisible;
        private string _partnerName;
        private string _firstNameExplanation;
        private string _firstName;
        private List<PlayerModel> _partnerItemList;
        private List<PlayerModel> _guruItemList;
        #endregion

        /// <summary>
        /// One section of the grouped list: the players themselves plus a header name and a guru
        /// flag. HidePartnerCommand and GetPartners use the flag to tell the partner and guru
        /// sections apart.
        /// </summary>
        public class GroupedPlayerModel : ObservableCollection<AppPlayerModel>
        {
            private string _groupName;
            private bool _isGuru;

            public string GroupName
            {
                get => _groupName;
                set
                {
                    // An ordinal comparison skips unchanged names, so no change notice is raised
                    // for the same text.
                    if (string.Equals(_groupName, value, StringComparison.Ordinal))
                    {
                        return;
                    }
                    _groupName = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(GroupName)));
                }
            }
            public bool IsGuru
            {
                get => _isGuru;
                set
                {
                    if (_isGuru == value)
                    {
                        return;
                    }
                    // The notice goes through ObservableCollection's own PropertyChanged, so
                    // bindings to the section header see the change.
                    _isGuru = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsGuru)));
                }
            }
        }
    }

}
