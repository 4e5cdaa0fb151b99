/*
 * Turns one active-board preview response into bindable properties for a list entry: board
 * identity, partner name, chat flags, time since the board last changed, the two hands split by
 * suit, and whether the current player calls next. The constructor runs three initializers in a
 * fixed order, and each one reads both the response and App.CurrentPlayer. Every setter raises a
 * change notification only when the value differs, using ordinal comparison for strings. Errors
 * are reported to crash tracking instead of being thrown, so an instance can come back only partly
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.ApiResponses.CompactBoards;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Enums;
using Belnolin.Core.Shared.Helpers;
using Prism.Mvvm;
using DorraNor.Helpers;
using DorraNor.Models.BoardModel;
using DorraNor.Resources;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace DorraNor.Models
{
    public class ActiveBoardPreviewViewModel : BindableBase
    {
        /// <summary>
        /// Backing fields start at their defaults (0, false, null), and any field whose initializer
        /// fails keeps its default.
        /// </summary>
        private int _boardId;
        private int _boardNumber;
        private string _partnerName;
        private bool _fromTopic;
        private bool _newChat;
        private bool _chatsIcon;
        private string _timeDifference;
        private bool _westHandVisible;
        private bool _eastHandVisible;
        private string _westSpades;
        private string _westHearts;
        private string _westDiamonds;
        private string _westClubs;
        private string _eastSpades;
        private string _eastHearts;
        private string _eastDiamonds;
        private string _eastClubs;
        private bool _isMyTurn;
        private int _timeDifferenceMinutes;
        private string _dealsetCode;

        public int BoardId
        {
            get => _boardId;
            set
            {
                if (_boardId == value)
                    return;
                _boardId = value;
                OnPropertyChanged(nameof(BoardId));
            }
        }

        public int BoardNumber
        {
            get => _boardNumber;
            set
            {
                if (_boardNumber == value)
                    return;
                _boardNumber = value;
                OnPropertyChanged(nameof(BoardNumber));
            }
        }

        public string PartnerName
        {
            get => _partnerName;
            set
            {
                // Ordinal comparison treats two nulls as equal, so setting null over null raises
                // no notification; the same pattern repeats in every string setter below.
                if (string.Equals(_partnerName, value, StringComparison.Ordinal))
                    return;
                _partnerName = value;
                OnPropertyChanged(nameof(PartnerName));
            }
        }

        public bool FromTopic
        {
            get => _fromTopic;
            set
            {
                if (_fromTopic == value)
                    return;
                _fromTopic = value;
                OnPropertyChanged(nameof(FromTopic));
            }
        }

        public bool NewChat
        {
            get => _newChat;
            set
            {
                if (_newChat == value)
                    return;
                _newChat = value;
                OnPropertyChanged(nameof(NewChat));
            }
        }

        public bool ChatsIcon
        {
            get => _chatsIcon;
            set
            {
                if (_chatsIcon == value)
                    return;
                _chatsIcon = value;
                OnPropertyChanged(nameof(ChatsIcon));
            }
        }

        public string TimeDifference
        {
            get => _timeDifference;
            set
            {
                if (string.Equals(_timeDifference, value, StringComparison.Ordinal))
                    return;
                _timeDifference = value;
                OnPropertyChanged(nameof(TimeDifference));
            }
        }

        /// <summary>
        /// Holds whole elapsed minutes, cut toward zero, and goes negative when LastModified lies
        /// in the future.
        /// </summary>
        public int TimeDifferenceMinutes
        {
            get => _timeDifferenceMinutes;
            set
            {
                if (_timeDifferenceMinutes == value)
                    return;
                _timeDifferenceMinutes = value;
                OnPropertyChanged(nameof(TimeDifferenceMinutes));
            }
        }

        public bool WestHandVisible
        {
            get => _westHandVisible;
            set
            {
                if (_westHandVisible == value)
                    return;
                _westHandVisible = value;
                OnPropertyChanged(nameof(WestHandVisible));
            }
        }

        public bool EastHandVisible
        {
            get => _eastHandVisible;
            set
            {
                if (_eastHandVisible == value)
                    return;
                _eastHandVisible = value;
                OnPropertyChanged(nameof(EastHandVisible));
            }
        }

        public string WestSpades
        {
            get => _westSpades;
            set
            {
                if (string.Equals(_westSpades, value, StringComparison.Ordinal))
                    return;
                _westSpades = value;
                OnPropertyChanged(nameof(WestSpades));
            }
        }

        public string WestHearts
        {
            get => _westHearts;
            set
            {
                if (string.Equals(_westHearts, value, StringComparison.Ordinal))
                    return;
                _westHearts = value;
                OnPropertyChanged(nameof(WestHearts));
            }
        }

        public string WestDiamonds
        {
            get => _westDiamonds;
            set
            {
                if (string.Equals(_westDiamonds, value, StringComparison.Ordinal))
                    return;
                _westDiamonds = value;
                OnPropertyChanged(nameof(WestDiamonds));
            }
        }

        public string WestClubs
        {
            get => _westClubs;
            set
            {
                if (string.Equals(_westClubs, value, StringComparison.Ordinal))
                    return;
                _westClubs = value;
                OnPropertyChanged(nameof(WestClubs));
            }
        }

        public string EastSpades
        {
            get => _eastSpades;
            set
            {
                if (string.Equals(_eastSpades, value, StringComparison.Ordinal))
                    return;
                _eastSpades = value;
                OnPropertyChanged(nameof(EastSpades));
            }
        }

        public string EastHearts
        {
            get => _eastHearts;
            set
            {
                if (string.Equals(_eastHearts, value, StringComparison.Ordinal))
                    return;
                _eastHearts = value;
                OnPropertyChanged(nameof(EastHearts));
            }
        }

        public string EastDiamonds
        {
            get => _eastDiamonds;
            set
            {
                if (string.Equals(_eastDiamonds, value, StringComparison.Ordinal))
                    return;
                _eastDiamonds = value;
                OnPropertyChanged(nameof(EastDiamonds));
            }
        }

        public string EastClubs
        {
            get => _eastClubs;
            set
            {
                if (string.Equals(_eastClubs, value, StringComparison.Ordinal))
                    return;
                _eastClubs = value;
                OnPropertyChanged(nameof(EastClubs));
            }
        }

        public bool IsMyTurn
        {
            get => _isMyTurn;
            set
            {
                if (_isMyTurn == value)
                    return;
                _isMyTurn = value;
                OnPropertyChanged(nameof(IsMyTurn));
            }
        }

        public string DealsetCode
        {
            get => _dealsetCode;
            set
            {
                if (string.Equals(_dealsetCode, value, StringComparison.Ordinal))
                    return;
                _dealsetCode = value;
                OnPropertyChanged(nameof(DealsetCode));
            }
        }

        /// <summary>
        /// InitBoardData catches its own errors. An exception from InitChatData or
        /// InitBoardHandsData reaches the catch below.
        /// </summary>
        public ActiveBoardPreviewViewModel(ActiveBoardPreviewResponse activeBoardApiResponse)
        {
            try
            {
                InitBoardData(activeBoardApiResponse);
                InitChatData(activeBoardApiResponse);
                InitBoardHandsData(activeBoardApiResponse);
            }
            catch (Exception ex)
            {
                // Once a step throws, the steps after it do not run. If InitChatData fails, for
                // example, the hand and turn properties stay false or null.
                Crashes.TrackError(ex);
            }
        }

        private void InitBoardData(ActiveBoardPreviewResponse activeBoardApiResponse)
        {
            try
            {
                BoardNumber = activeBoardApiResponse.BoardNumber;
                BoardId = activeBoardApiResponse.BoardId;

                // If the current player is the East player the partner is West, otherwise East; a
                // player who is neither also gets the East name.
                PartnerName = App.CurrentPlayer.PlayerId == activeBoardApiResponse.EastPlayerId
                    ? activeBoardApiResponse.WestPlayerName
                    : activeBoardApiResponse.EastPlayerName;

                FromTopic = activeBoardApiResponse.TopicBoard;

                // Text form for display; the integer minutes on the next line give a numeric value
                // of the same elapsed time.
                TimeDifference = ComposeTimeDifferenceString(DateTimeOffset.Now, activeBoardApiResponse.LastModified);
                // The cast cuts toward zero, so 90.7 elapsed minutes become 90.
                TimeDifferenceMinutes = (int) DateTimeOffset.Now.Subtract(activeBoardApiResponse.LastModified).TotalMinutes;
                DealsetCode = activeBoardApiResponse.DealsetCode;
            }
            catch (Exception ex)
            {
                // Null-conditional access keeps the report itself from throwing when the response
                // or CurrentPlayer is null; the matching dictionary value is then null.
                var properties = new Dictionary<string, string> {{"BoardId", activeBoardApiResponse?.BoardId.ToString()}, {"PlayerId", App.CurrentPlayer?.PlayerId.ToString()}};
                Crashes.TrackError(ex, properties);
            }
        }

        private void InitChatData(ActiveBoardPreviewResponse activeBoardApiResponse)
        {
            // An unread message shows only the new-chat marker. Otherwise NewChat keeps its
            // default false, and the plain icon follows HasMessages.
            if (activeBoardApiResponse.HasUnreadMessage)
            {
                NewChat = true;
                ChatsIcon = false;
            }
            else
            {
                ChatsIcon = activeBoardApiResponse.HasMessages;
            }
        }

        private void InitBoardHandsData(ActiveBoardPreviewResponse activeBoardApiResponse)
        {
            // Visibility is decided by comparing the nickname with the West player name, not by
            // id; exactly one of the two hands is marked visible.
            var isWestHandVisible = App.CurrentPlayer.NickName == activeBoardApiResponse.WestPlayerName;
            WestHandVisible = isWestHandVisible;
            EastHandVisible = !isWestHandVisible;

            // Index 0 holds West and index 1 holds East, each filled from the response's
            // pipe-separated hand string.
            var decks = new[] {new BridgeModel.Deck(), new BridgeModel.Deck()};

            decks[0].FromPipeString(activeBoardApiResponse.WestHand);
            decks[1].FromPipeString(activeBoardApiResponse.EastHand);

            //Order matter.
            decks[1].ComputeString();
            // As the assignments below show, array slots are read as 0 clubs, 1 diamonds, 2 hearts
            // and 3 spades, and each suit string passes through ReplaceEmpty.
            var eastHand = decks[1].GetStringArray();

            EastHearts = eastHand[2].ReplaceEmpty();
            EastDiamonds = eastHand[1].ReplaceEmpty();
            EastClubs = eastHand[0].ReplaceEmpty();
            EastSpades = eastHand[3].ReplaceEmpty();

            // West gets the same ComputeString-then-read sequence, with the same suit-to-slot
            // mapping as East.
            decks[0].ComputeString();
            var westHand = decks[0].GetStringArray();

            WestHearts = westHand[2].ReplaceEmpty();
            WestDiamonds = westHand[1].ReplaceEmpty();
            WestClubs = westHand[0].ReplaceEmpty();
            WestSpades = westHand[3].ReplaceEmpty();

            // Robo calls are paired with their explanations, and the actual call string is then
            // resolved against these technical calls.
            var technicalCalls = Board.FromBidAndExplanationString(activeBoardApiResponse.RoboCalls, activeBoardApiResponse.RoboCallsExplanation);
            var actualCalls = Board.ActualCallFromBidAndExplanationString(activeBoardApiResponse.ActualCalls, technicalCalls);

            // Only when no actual calls exist but technical ones do, and the dealer is North or
            // West, is the first technical call taken as the first actual call.
            if (!actualCalls.Any() && technicalCalls.Any()) //Historical (Old) boards issue support.
                if (activeBoardApiResponse.Dealer == PositionType.North || activeBoardApiResponse.Dealer == PositionType.West)
                    actualCalls.Add(technicalCalls[0]);
            
            // The seat index starts at the dealer and goes up by one per replayed call, so each
            // call is attributed to the seat after the previous one.
            var turnIndex = AuctionModel.ToAppPositionType(activeBoardApiResponse.Dealer);

            var replayedCalls = new List<ActualCall>();
            foreach (var item in actualCalls)
            {
                var call = AuctionModel.CreateCall(item.ToTechnicalString(), turnIndex, item.Explanation);
                replayedCalls.Add(call);
                turnIndex += 1;
            }
            
            // With no calls the dealer acts next; otherwise the seat comes from the call count and
            // the dealer through BiddingHelper.
            var nextCallPosition = replayedCalls.Any() ? BiddingHelper.GetCallPositionByNumber(replayedCalls.Count, activeBoardApiResponse.Dealer) : activeBoardApiResponse.Dealer;

            // The West player acts for the West and South seats, and the East player for East and
            // North. With dealer North and no calls, North is next, so only the East player gets
            // true; a player who is neither always gets false.
            if ((App.CurrentPlayer.PlayerId == activeBoardApiResponse.WestPlayerId && (nextCallPosition == PositionType.West || nextCallPosition == PositionType.South))
                || (App.CurrentPlayer.PlayerId == activeBoardApiResponse.EastPlayerId && (nextCallPosition == PositionType.East || nextCallPosition == PositionType.North)))
                IsMyTurn = true;
            else
                IsMyTurn = false;
        }

        /// <summary>
        /// Builds the elapsed-time label from the current time, picking days, hours or minutes in
        /// that order of priority.
        /// </summary>
        private string ComposeTimeDifferenceString(DateTimeOffset now, DateTimeOffset boardLastModified)
        {
            // Kept when neither branch below applies, which covers spans under half a minute and
            // negative spans from future timestamps.
            var difference = "0 " + AppResources.Minute;
            var difTimeSpan = DateTimeOffset.Now.Subtract(boardLastModified);

            // Convert.ToInt32 on a double rounds to the nearest integer, with halves going to the
            // even neighbour, unlike the truncation used for TimeDifferenceMinutes.
            var days = Convert.ToInt32(difTimeSpan.TotalDays);
            var hours = Convert.ToInt32(difTimeSpan.TotalHours);
            var min = Convert.ToInt32(difTimeSpan.TotalMinutes);

            // Eighty hours gives TotalDays 3.33, so the label shows 3 days; exactly 72 hours still
            // falls to the hours branch.
            if (hours > 72) // 3 days
            {
                difference = days + " " + AppResources.Day;
            }
            else if (hours > 0)
            {
                difference = hours + " " + AppResources.Hour;
            }
            else if (min > 0)
            {
                difference = min + " " + AppResources.Minute;
            }

            return difference;
        }
    }
}
