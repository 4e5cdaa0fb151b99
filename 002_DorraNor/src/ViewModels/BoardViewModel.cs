using Belnolin.BLL.Models;
using Belnolin.DAL.Repository;
using Belnolin.WebBLL;
using DorraNor.Models;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;

namespace DorraNor.ViewModels
{
    public class BoardViewModel : NavigationViewModelBase
    {
        public List<BiddingRound> CurRounderationResult;
        #region Constructors
        public BoardViewModel(INavigationService navigationService) : base(navigationService)
        {
            // The command can only run while IsBusy is false. Its CanExecute is read when the
            // command is evaluated, so a change to IsBusy reaches bound buttons only after
            // RaiseCanExecuteChanged.
            AddBiddingCommand = new DelegateCommand(AddBiddingAction, () => !this.IsBusy);
            // With no current game record, IdBoard and BiddingRounds stay null and the board shows
            // no rounds.
            if (GameManager.GameRecord != null)
            {
                _IdBoard = GameManager.GameRecord.GameIndex1;
                // This holds the game record's own list, not a copy, so rounds added to that list
                // elsewhere appear here.
                _BiddingRounds = GameManager.GameRecord.BiddingRounds;
            }
        }
        #endregion

        #region Get store Properties

        private string _IdBoard;
        public string IdBoard
        {
            get => _IdBoard;
        }

        private List<BiddingRound> _BiddingRounds;
        public List<BiddingRound> BiddingRounds
        {
            get => _BiddingRounds;
        }

        #endregion

        #region Added Methods
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
        #endregion

        #region Commands
        public DelegateCommand AddBiddingCommand { get; set; }
        #endregion

        #region Command Actions
        async void AddBiddingAction()
        {
            // IdBoard is appended unencoded, so if it is null the query reads "BoardIndex=" with
            // no value.
            var page = "BiddingRoundPage?BoardIndex=" + IdBoard;
            await NavigationService.NavigateAsync(page);
        }

        public async void OnSelectItemAction(BidDetailModel data)
        {
            var param = new NavigationParameters();
            param.Add("BidDetailData", data);
            await NavigationService.NavigateAsync("BiddingRoundPage", param).HandleErrorAsync();
        }
        #endregion
    }
}
