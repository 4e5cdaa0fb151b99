/*
 * Wraps a compact bridge board as a bindable view model for an auction between a West and an East
 * player. The constructor expands the compact board into a full board, loads its calls and hands,
 * and then runs Initialize. Initialize copies the board data into change-notifying properties,
 * works out which seat the current player holds, and rebuilds the human and robot call lists with
 * seats rotating from the dealer. Setters notify only on a real change and also notify the
 * computed properties that read them. Read-only getters format elapsed time, localized labels and
 * star results, and helper methods scan the call lists backwards or forwards.
 */
using System;
using System.Collections.Generic;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Extensions;
using DorraNor.Extensions;
using DorraNor.Helpers;
using DorraNor.Resources;
using Prism.Mvvm;
using Xamarin.Forms;

namespace DorraNor.Models
{
    public class AuctionModel : BindableBase
    {
        private bool _showPointsResult;
        private int _points;
        private int _id;
        private int _actualAuctionId;
        private int _boardNumber;
        private string _dealer;
        private int _dealerPositionId;
        private string _vulnerable;
        private List<ActualCall> _actualCalls;
        private int _positionId;
        private string _westPlayerName;
        private string _westSpades;
        private string _westHearts;
        private string _westDiamonds;
        private string _westClubs;
        private bool _showWestHand;
        private string _eastPlayerName;
        private string _eastSpades;
        private string _eastHearts;
        private string _eastDiamonds;
        private string _eastClubs;
        private bool _showEastHand;
        private int _timeDifferenceMinutes;
        private bool _showChat;
        private int _numChats;
        private string _partnerName;
        private bool _isUnOpened;
        private int _partnerId;
        private int _partnerPositionId;
        private bool _newAuction;
        private int _stars;
        /// <summary>
        /// Initialized here because Initialize calls Clear on ActualRobotCalls; unlike ActualCalls,
        /// the constructor does not assign it.
        /// </summary>
        private List<ActualCall> _computerCalls = new List<ActualCall>();
        private Result _optimalResult;
        private DateTimeOffset? _lastModified;
        private bool _isArchived;
        private bool _fromTopic;
        private FormattedString _pointScoredContract;
        private bool _showStarsResult;

        /// <summary>
        /// Order matters: ActualCalls must hold a list before Initialize, because Initialize clears
        /// and refills it rather than replacing it. IsArchived is set last and is not touched by
        /// Initialize.
        /// </summary>
        public AuctionModel(BoardModel.CompactBoard board, bool archived = false)
        {
            CompactBoard = board;
            Board = board.ToModel<BoardModel.Board>();
            // Loads the robot calls with their explanations, the played calls, and both hands into
            // the full board, which Initialize then reads.
            Board.InitCallsAndHands(board.RoboCalls, board.RoboCallsExplanation, board.ActualCalls, board.HandWest, board.HandEast);
            ActualCalls = new List<ActualCall>();
            Initialize();
            IsArchived = archived;
        }

        /// <summary>
        /// Delegates to the board for the given player id; NewChat asks the same question for the
        /// current player.
        /// </summary>
        public bool HasUnreadMessages(int playerId)
        {
            return Board.PlayerHasUnreadMessages(playerId);
        }

        /// <summary>
        /// Can be called again to refresh from Board. It reassigns every copied property, but it
        /// never sets Stars or OptimalResult, so those keep whatever callers set. The visibility
        /// flags are only ever set to true here, so a hand shown earlier stays shown.
        /// </summary>
        public void Initialize()
        {
            Id = Board.Id;
            string[] arr_handString;
            int positionId;

            // Only West is tested; any player who is not the board's West is treated as East in
            // the branch below.
            var isWestPlayerCurrentPlayer = App.CurrentPlayer.PlayerId.Equals(Board.WestPlayerId);

            BoardNumber = Board.Number;
            // The seat's first letter, which DealerInFull maps to the localized name.
            Dealer = Board.Dealer.ToString().Substring(0, 1);
            // Call seats below start from this value, so it must be in the app's position
            // numbering that CreateCall wraps.
            DealerPositionId = ToAppPositionType(Board.Dealer);
            Vulnerable = Board.Vulnerable;
            ActualAuctionId = Board.CompactBoardId;
            IsUnOpened = Board.IsNotOpenedByPlayer(App.CurrentPlayer.PlayerId);
            LastModified = Board.LastModified;
            FromTopic = Board.TopicId != null;

            // Points are shown only when a scored contract string is present, and stars are shown
            // only when IMP is blank. These are independent tests, so both flags can be true or
            // both false.
            ShowPointsResult = !string.IsNullOrWhiteSpace(CompactBoard.PointScoredContract);
            PointScoredContract = GeneralCards.ConvertToCardIcon(CompactBoard.PointScoredContract).FormatContract();
            ShowStarsResult = string.IsNullOrWhiteSpace(CompactBoard.IMP);
            Points = CompactBoard.Points; 

            // Until the board is finished, only the current player's own hand is made visible; the
            // finished block below reveals both.
            if (isWestPlayerCurrentPlayer)
            {
                PartnerPositionId = (int)PositionType.East;
                PositionId = (int)PositionType.West;
                PartnerName = Board.EastNickName;
                WestHandVisible = true;
            }
            else
            {
                PartnerPositionId = (int)PositionType.West;
                PositionId = (int)PositionType.East;
                PartnerName = Board.WestNickName;
                EastHandVisible = true;
            }
            
            EastPlayerName = Board.EastNickName;
            WestPlayerName = Board.WestNickName;
            // Index 2 is read as East and index 0 as West. ComputeString runs before
            // GetStringArray, whose entries are taken as clubs 0, diamonds 1, hearts 2 and spades
            // 3, following the assignments.
            Board.hands[2].ComputeString();
            arr_handString = Board.hands[2].GetStringArray();
            EastHearts = arr_handString[2].ReplaceEmpty();
            EastDiamonds = arr_handString[1].ReplaceEmpty();
            EastClubs = arr_handString[0].ReplaceEmpty();
            EastSpades = arr_handString[3].ReplaceEmpty();
            Board.hands[0].ComputeString();
            arr_handString = Board.hands[0].GetStringArray();
            WestHearts = arr_handString[2].ReplaceEmpty();
            WestDiamonds = arr_handString[1].ReplaceEmpty();
            WestClubs = arr_handString[0].ReplaceEmpty();
            WestSpades = arr_handString[3].ReplaceEmpty();
            var lastModified = Board.LastModified;
            // The cast truncates toward zero, so 90.9 minutes becomes 90. A LastModified in the
            // future gives a negative value, which TimeDifference shows as zero minutes.
            TimeDifferenceMinutes = (int)DateTimeOffset.Now.Subtract(lastModified.UtcDateTime).TotalMinutes;
            ShowChat = false;
            NumChats = 0;
            PartnerId = Board.PartnerId;
            NewAuction = false;
            // The seat counter starts at the dealer and rises by one per call; CreateCall wraps it
            // into the 1 to 4 range. For example, with dealer 3, four calls get seats 3, 4, 1, 2.
            positionId = DealerPositionId;
            // The list is cleared and refilled in place, so the ActualCalls setter and its
            // dependent notifications are not raised here.
            ActualCalls.Clear();
            foreach (var item in Board.ActualCalls)
            {
                ActualCalls.Add(CreateCall(item.ToTechnicalString(), positionId, item.Explanation));
                positionId++;
            }

            // The robot calls restart from the dealer's seat because they form a separate auction
            // over the same deal.
            positionId = DealerPositionId;
            ActualRobotCalls.Clear();
            foreach (var item in Board.RoboCalls)
            {
                ActualRobotCalls.Add(CreateCall(item.ToTechnicalString(), positionId, item.Explanation));
                positionId++;
            }
            // A finished board shows both hands, and PositionId -1 marks that no seat belongs to
            // the current player any more.
            if (Board.IsFinished)
            {
                EastHandVisible = true;
                WestHandVisible = true;
                PositionId = -1;
            }
        }

        #region Properties

        /// <summary>
        /// Every setter below follows the same pattern: return early when the value is unchanged,
        /// so bindings receive no redundant events. Any dependent computed property is notified
        /// before the property itself.
        /// </summary>
        public bool ShowPointsResult
        {
            get => _showPointsResult;
            set
            {
                if (_showPointsResult == value)
                {
                    return;
                }
                _showPointsResult = value;
                OnPropertyChanged();
            }
        }
        public int Points
        {
            get => _points;
            set
            {
                if (_points == value)
                {
                    return;
                }
                _points = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The raw record that Board was built from; Initialize reads the scoring fields
        /// PointScoredContract, IMP and Points from it rather than from Board.
        /// </summary>
        public BoardModel.CompactBoard CompactBoard { get; }

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value)
                {
                    return;
                }

                _id = value;
                OnPropertyChanged();
            }
        }

        public bool ShowStarsResult
        {
            get => _showStarsResult;
            set
            {
                if (_showStarsResult == value)
                {
                    return;
                }
                _showStarsResult = value;
                OnPropertyChanged();
            }
        }
        public BoardModel.Board Board { get; }

        public int ActualAuctionId
        {
            get => _actualAuctionId;
            set
            {
                if (_actualAuctionId == value)
                {
                    return;
                }

                _actualAuctionId = value;
                OnPropertyChanged();
            }
        }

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
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds a single seat letter; DealerInFull depends on it, so its change is also raised
        /// here.
        /// </summary>
        public string Dealer
        {
            get => _dealer;
            set
            {
                if (string.Equals(_dealer, value, StringComparison.Ordinal))
                {
                    return;
                }

                _dealer = value;
                OnPropertyChanged(nameof(DealerInFull));
                OnPropertyChanged();
            }
        }

        public int DealerPositionId
        {
            get => _dealerPositionId;
            set
            {
                if (_dealerPositionId == value)
                {
                    return;
                }

                _dealerPositionId = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// VulnerableInFull is derived from this string, so it is notified along with it.
        /// </summary>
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
                OnPropertyChanged(nameof(VulnerableInFull));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A value of -1 is set by Initialize once the board is finished.
        /// </summary>
        public int PositionId
        {
            get => _positionId;
            set
            {
                if (_positionId == value)
                {
                    return;
                }

                _positionId = value;
                OnPropertyChanged();
            }
        }

        

        /// <summary>
        /// TruncatedWestPlayerName reads this name, so that binding is refreshed here too; the East
        /// name setter does the same.
        /// </summary>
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
                OnPropertyChanged(nameof(TruncatedWestPlayerName));
                OnPropertyChanged();
            }
        }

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

        public bool WestHandVisible
        {
            get => _showWestHand;
            set
            {
                if (_showWestHand == value)
                {
                    return;
                }

                _showWestHand = value;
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
                OnPropertyChanged(nameof(TruncatedEastPlayerName));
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

        public bool EastHandVisible
        {
            get => _showEastHand;
            set
            {
                if (_showEastHand == value)
                {
                    return;
                }

                _showEastHand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Notifies TimeDifference first so the formatted text follows the minute count; naming
        /// TimeDifferenceMinutes explicitly is equivalent to the parameterless call.
        /// </summary>
        public int TimeDifferenceMinutes
        {
            get => _timeDifferenceMinutes;
            set
            {
                if (_timeDifferenceMinutes == value)
                {
                    return;
                }

                _timeDifferenceMinutes = value;
                OnPropertyChanged(nameof(TimeDifference));
                OnPropertyChanged(nameof(TimeDifferenceMinutes));
            }
        }

        public bool ShowChat
        {
            get => _showChat;
            set
            {
                if (_showChat == value)
                {
                    return;
                }
                _showChat = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// NoChatsIcon is true only at zero, so every change here refreshes it.
        /// </summary>
        public int NumChats
        {
            get => _numChats;
            set
            {
                if (_numChats == value)
                {
                    return;
                }
                _numChats = value;
                OnPropertyChanged(nameof(NoChatsIcon));
                OnPropertyChanged();
            }
        }

        public string PartnerName
        {
            get => _partnerName;
            set
            {
                if (string.Equals(_partnerName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _partnerName = value;
                OnPropertyChanged();
            }
        }

        public bool IsUnOpened
        {
            get => _isUnOpened;
            set
            {
                if (_isUnOpened == value)
                {
                    return;
                }
                _isUnOpened = value;
                OnPropertyChanged();
            }
        }
        public int PartnerId
        {
            get => _partnerId;
            set
            {
                if (_partnerId == value)
                {
                    return;
                }

                _partnerId = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// IsPartnerPositionEast compares this value with PositionType.East, so it is raised with
        /// each change.
        /// </summary>
        public int PartnerPositionId
        {
            get => _partnerPositionId;
            set
            {
                if (_partnerPositionId == value)
                {
                    return;
                }

                _partnerPositionId = value;
                OnPropertyChanged(nameof(IsPartnerPositionEast));
                OnPropertyChanged();
            }
        }

        public bool NewAuction
        {
            get => _newAuction;
            set
            {
                if (_newAuction == value)
                {
                    return;
                }
                _newAuction = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Each Has and HasNo flag is computed from Stars, so all six are refreshed on any change.
        /// StarsIcon reads Board.Stars instead and is not notified.
        /// </summary>
        public int Stars
        {
            get => _stars;
            set
            {
                if (_stars == value)
                {
                    return;
                }
                _stars = value;
                OnPropertyChanged(nameof(HasOneStar));
                OnPropertyChanged(nameof(HasNoOneStar));
                OnPropertyChanged(nameof(HasTwoStars));
                OnPropertyChanged(nameof(HasNoTwoStars));
                OnPropertyChanged(nameof(HasThreeStars));
                OnPropertyChanged(nameof(HasNoThreeStars));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Equals compares references here, so only assigning a different list object raises
        /// notifications. Adding to or clearing the current list does not refresh
        /// LastFinishedCallDoublet or FinishedCall.
        /// </summary>
        public List<ActualCall> ActualCalls
        {
            get => _actualCalls;
            set
            {
                if (Equals(_actualCalls, value))
                {
                    return;
                }

                _actualCalls = value;
                OnPropertyChanged(nameof(LastFinishedCallDoublet));
                OnPropertyChanged(nameof(FinishedCall));
                OnPropertyChanged();
            }
        }

        public List<ActualCall> ActualRobotCalls
        {
            get => _computerCalls;
            set
            {
                if (Equals(_computerCalls, value))
                {
                    return;
                }

                _computerCalls = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The three star result strings are derived from this object, so they are notified on any
        /// replacement.
        /// </summary>
        public Result OptimalResult
        {
            get => _optimalResult;
            set
            {
                if (Equals(_optimalResult, value))
                {
                    return;
                }

                _optimalResult = value;
                OnPropertyChanged(nameof(OneStarResult));
                OnPropertyChanged(nameof(TwoStarsResult));
                OnPropertyChanged(nameof(ThreeStarsResult));
                OnPropertyChanged();
            }
        }

        public DateTimeOffset? LastModified
        {
            get => _lastModified;
            set
            {
                if (Nullable.Equals(_lastModified, value))
                {
                    return;
                }

                _lastModified = value;
                OnPropertyChanged();
            }
        }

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

        public bool FromTopic
        {
            get => _fromTopic;
            set
            {
                if (_fromTopic == value)
                {
                    return;
                }
                _fromTopic = value;
                OnPropertyChanged();
            }
        }

        public FormattedString PointScoredContract
        {
            get => _pointScoredContract;
            set
            {
                if (Equals(_pointScoredContract, value))
                {
                    return;
                }

                _pointScoredContract = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Convert.ToInt32 rounds to the nearest integer (ties go to even) rather than truncating.
        /// For example, 45 minutes gives 0.75 hours, which rounds to 1 and shows as one hour, while
        /// 30 minutes gives 0.5, which rounds to 0 and shows as 30 minutes. A count of 4400 minutes
        /// is 73.3 hours, which is over 72, and 3.06 days rounds to 3 days. Zero or negative
        /// minutes fall through to the zero-minute default.
        /// </summary>
        public string TimeDifference
        {
            get
            {
                var timeDifferenceString = "0 " + AppResources.Minute;
                var timeDifference = TimeSpan.FromMinutes(TimeDifferenceMinutes);
                var days = Convert.ToInt32(timeDifference.TotalDays);
                var hours = Convert.ToInt32(timeDifference.TotalHours);
                var minutes = Convert.ToInt32(timeDifference.TotalMinutes);

                if (hours > 72)
                {
                    timeDifferenceString = days + " " + AppResources.Day;
                }
                else if (hours > 0)
                {
                    timeDifferenceString = hours + " " + AppResources.Hour;
                }
                else if (minutes > 0)
                {
                    timeDifferenceString = minutes + " " + AppResources.Minute;
                }


                return timeDifferenceString;
            }
        }

        public string DealerInFull
        {
            get
            {
                var dealer = "";
                if (!string.IsNullOrEmpty(Dealer))
                {
                    dealer = Dealer;
                }

                // A null or empty Dealer becomes "" and matches no case. Any other unmatched
                // letter is returned unchanged, so a missing resource mapping shows the raw
                // letter.
                switch (dealer.ToLower())
                {
                    case "n":
                        dealer = LocalizationResourceManager.Instance["NorthFull"];
                        break;
                    case "e":
                        dealer = LocalizationResourceManager.Instance["EastFull"];
                        break;
                    case "s":
                        dealer = LocalizationResourceManager.Instance["SouthFull"];
                        break;
                    case "w":
                        dealer = LocalizationResourceManager.Instance["WestFull"];
                        break;
                }

                return dealer;
            }
        }

        public string VulnerableInFull
        {
            get
            {
                // The value is trimmed and compared case-insensitively against ns, ew, none and
                // all. An unmatched value is returned trimmed but with its original casing.
                var vulnerable = "";
                if (!string.IsNullOrEmpty(Vulnerable))
                {
                    vulnerable = Vulnerable.Trim();
                }

                switch (vulnerable.ToLower())
                {
                    case "ns":
                        vulnerable = LocalizationResourceManager.Instance["NorthSouthFull"];
                        break;
                    case "ew":
                        vulnerable = LocalizationResourceManager.Instance["EastWestFull"];
                        break;
                    case "none":
                        vulnerable = LocalizationResourceManager.Instance["None"];
                        break;
                    case "all":
                        vulnerable = LocalizationResourceManager.Instance["All"];
                        break;
                }
                
                return vulnerable;
            }
        }

        /// <summary>
        /// Only an exact empty string becomes "Pass"; whitespace is kept as it is. The seat formula
        /// maps 1 through 4 onto themselves and wraps larger counters: 5 becomes 1, 6 becomes 2,
        /// and 0 becomes 4.
        /// </summary>
        public static ActualCall CreateCall(string call, int position, string explanation)
        {
            var actualCall = new ActualCall();

            if (call.Equals(""))
            {
                call = "Pass";
            }

            actualCall.Call = call;
            actualCall.Explanation = explanation;
            actualCall.CreationDate = DateTime.Now;
            actualCall.PositionId = (position + 3)%4 + 1;

            return actualCall;
        }

        /// <summary>
        /// Converts a PositionType value into the app's Enums.PositionType number; any other value
        /// returns 0. PositionId and PartnerPositionId hold casts of PositionType itself, while
        /// call positions come through this method.
        /// </summary>
        public static int ToAppPositionType(PositionType pos)
        {
            if (pos.Equals(PositionType.North))
            {
                return (int)Enums.PositionType.North;
            }
            if (pos.Equals(PositionType.East))
            {
                return (int)Enums.PositionType.East;
            }
            if (pos.Equals(PositionType.South))
            {
                return (int)Enums.PositionType.South;
            }
            if (pos.Equals(PositionType.West))
            {
                return (int)Enums.PositionType.West;
            }

            return 0;
        }

        public bool IsPartnerPositionEast => PartnerPositionId == (int)PositionType.East;

        /// <summary>
        /// Scans from the end and skips passes, so the result is the latest bid, double or
        /// redouble. It returns null for an empty list or an auction of passes only.
        /// </summary>
        public ActualCall LastCall()
        {
            for (var i = ActualCalls.Count; i > 0; i--)
            {
                if (ActualCalls[i - 1].IsPassCall) continue;
                return ActualCalls[i - 1];
            }

            return null;
        }

        /// <summary>
        /// Same backward scan as the instance LastCall, for any list, such as the robot calls.
        /// </summary>
        public static ActualCall LastCall(List<ActualCall> actualCalls)
        {
            for (var i = actualCalls.Count; i > 0; i--)
            {
                if (actualCalls[i - 1].IsPassCall) continue;
                return actualCalls[i - 1];
            }

            return null;
        }

        /// <summary>
        /// Returns the earliest suit call whose Suit equals lastSuit, using ordinal string
        /// equality. When lastCallMadeByPlayer is set, calls at the app's North and South positions
        /// are skipped. It returns null when nothing matches.
        /// </summary>
        public ActualCall FirstSuitCall(string lastSuit, bool lastCallMadeByPlayer)
        {
            for (var i = 0; i < ActualCalls.Count; i++)
            {
                if (!ActualCalls[i].IsSuitCall) continue;
                if (lastCallMadeByPlayer && (ActualCalls[i].PositionId == ToAppPositionType(PositionType.North) ||
                                             ActualCalls[i].PositionId == ToAppPositionType(PositionType.South))) continue;

                if (ActualCalls[i].Suit == lastSuit)
                {
                    return ActualCalls[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike LastCall, this skips every non-suit call, including doubles and redoubles, not
        /// only passes.
        /// </summary>
        public ActualCall LastSuitCall()
        {
            for (var i = ActualCalls.Count; i > 0; i--)
            {
                if (!ActualCalls[i - 1].IsSuitCall) continue;
                return ActualCalls[i - 1];
            }

            return null;
        }

        public static ActualCall LastSuitCall(List<ActualCall> actualCalls)
        {
            for (var i = actualCalls.Count; i > 0; i--)
            {
                if (!actualCalls[i - 1].IsSuitCall) continue;
                return actualCalls[i - 1];
            }

            return null;
        }

        /// <summary>
        /// Returns the latest double or redouble at any point in the auction, or null if there is
        /// none.
        /// </summary>
        public ActualCall LastDoubletOrRedoubletCall()
        {
            for (var i = ActualCalls.Count; i > 0; i--)
            {
                if (!ActualCalls[i - 1].IsDoubletOrRedoubletCall) continue;
                return ActualCalls[i - 1];
            }

            return null;
        }

        /// <summary>
        /// Returns the fourth entry from the end. For 1H, Pass, Pass, Pass the count is 4 and index
        /// 0 gives 1H. With fewer than four calls the index is negative, and the List indexer
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public ActualCall LastFinishedCall()
        {
            return ActualCalls[ActualCalls.Count - 4];
        }

        /// <summary>
        /// Looks only at the last non-pass call. For 1S, X, Pass, Pass, Pass the result is "x"; for
        /// 1S, X, XX and three passes it is "xx". A later bid after a double gives "". The redouble
        /// test comes second, so it wins if both flags are true.
        /// </summary>
        public string LastFinishedCallDoublet 
        {
            get
            {
                var doubletCall = "";
                var lastCall = LastCall();

                if (lastCall?.IsDoubletCall ?? false) doubletCall = "x";
                if (lastCall?.IsRedoubletCall ?? false) doubletCall = "xx";
                return doubletCall;
            }
        }

        public string TruncatedWestPlayerName => WestPlayerName.Truncate(10);

        public string TruncatedEastPlayerName => EastPlayerName.Truncate(10);

        /// <summary>
        /// Falls back to "Pass" when no suit call exists, then converts the call text to card icons
        /// and formats it.
        /// </summary>
        public FormattedString FinishedCall => GeneralCards.ConvertToCardIcon(LastSuitCall()?.Call ?? "Pass").Format();

        /// <summary>
        /// Evaluated from the board on every read; no property setter raises a change for it.
        /// </summary>
        public bool NewChat => Board.PlayerHasUnreadMessages(App.CurrentPlayer.PlayerId);

        /// <summary>
        /// True only when the board has an active chat and the current player has nothing unread,
        /// so the plain chat icon and the new-chat state never show together.
        /// </summary>
        public bool ChatsIcon => Board.ActiveChat && !NewChat;

        public bool NoChatsIcon => NumChats == 0;

        /// <summary>
        /// Each star result getter returns "" until OptimalResult is set, so bindings never read
        /// through a null.
        /// </summary>
        public string OneStarResult
        {
            get
            {
                if (OptimalResult == null)
                {
                    return "";
                }
                return GeneralCards.ConvertToCardIcon(OptimalResult.Star1);
            }
        }

        public string TwoStarsResult
        {
            get
            {
                if (OptimalResult == null)
                {
                    return "";
                }
                return GeneralCards.ConvertToCardIcon(OptimalResult.Star2);
            }
        }
        public string ThreeStarsResult
        {
            get
            {
                if (OptimalResult == null)
                {
                    return "";
                }
                return GeneralCards.ConvertToCardIcon(OptimalResult.Star3);
            }
        }

        /// <summary>
        /// Each Has and HasNo flag is the exact negation of its partner, so a view can bind
        /// visibility either way without a converter.
        /// </summary>
        public bool HasOneStar => Stars == 1;

        public bool HasNoOneStar => Stars != 1;

        public bool HasTwoStars => Stars == 2;

        public bool HasNoTwoStars => Stars != 2;

        public bool HasThreeStars => Stars == 3;

        public bool HasNoThreeStars => Stars != 3;

        /// <summary>
        /// Star counts other than 1, 2 or 3, including 0, give null, so no image is shown.
        /// </summary>
        public string StarsIcon
        {
            get
            {
                switch (Board.Stars)
                {
                    case 1:
                        return "onestar_light.png";
                    case 2:
                        return "twostars_light.png";
                    case 3:
                        return "threestars_light.png";
                }

                return null;
            }
        }

        /// <summary>
        /// True only when the current player is the seat whose turn the board reports. A player who
        /// is neither West nor East always gets false, as does a finished board whose turn is
        /// neither seat.
        /// </summary>
        public bool IsMyTurn =>
            (App.CurrentPlayer.PlayerId == Board.WestPlayerId && Board.WhoseTurnIsIt() == PositionType.West) ||
            (App.CurrentPlayer.PlayerId == Board.EastPlayerId && Board.WhoseTurnIsIt() == PositionType.East);
        #endregion
    }
}
