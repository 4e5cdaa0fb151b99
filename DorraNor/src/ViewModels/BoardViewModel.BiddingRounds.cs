/*
 * Shows a board's bidding rounds and opens BiddingRoundPage, either to add a round for the board's
 * index or to show one chosen round. At construction the board index and the rounds list are taken
 * from GameManager.GameRecord when it is set; otherwise both stay null.
 */
using DorraNor.Extensions;
using DorraNor.Models;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;

namespace DorraNor.ViewModels
{
    public partial class BoardViewModel
    {
        public List<BiddingRound> CurRounderationResult;
        #region Constructors
        public BoardViewModel(INavigationService navigationService) : this(null, navigationService, null, null, null, null, null, null, 0)
        {
            // The can-execute test reads IsBusy each time the command is asked, not once here.
            AddBiddingCommand = new DelegateCommand(AddBiddingAction, () => !this.IsBusy);
            if (GameManager.GameRecord != null)
            {
                _IdBoard = GameManager.GameRecord.GameIndex1;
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
        /// <summary>
        /// Read-only, and it returns the same list object the game record holds, so a change made
        /// through either one shows in both.
        /// </summary>
        public List<BiddingRound> BiddingRounds
        {
            get => _BiddingRounds;
        }

        #endregion

        #region Added Methods
        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
        #endregion

        #region Commands
        public DelegateCommand AddBiddingCommand { get; set; }
        #endregion

        #region Command Actions
        async void AddBiddingAction()
        {
            // With IdBoard "12" this navigates to "BiddingRoundPage?BoardIndex=12"; a null IdBoard
            // leaves the value after "=" empty.
            var page = "BiddingRoundPage?BoardIndex=" + IdBoard;
            await _navigationService.NavigateAsync(page);
        }

        public async void OnSelectItemAction(BiddingRound data)
        {
            // The chosen round is passed as an object under "BidDetailData" rather than in the
            // URI, and navigation errors go through HandleErrorAsync.
            var param = new NavigationParameters();
            param.Add("BidDetailData", data);
            await _navigationService.NavigateAsync("BiddingRoundPage", param).HandleErrorAsync();
        }
        #endregion

        // The game record the bidding rounds are read from. Nothing sets GameRecord, so it stays
        // null.
        private static class GameManager
        {
            public static GameRecordModel GameRecord;

            public class GameRecordModel
            {
                public string GameIndex1;
                public List<BiddingRound> BiddingRounds;
            }
        }
    }
}
