/*
 * Turns one FinishedBoardPreview record into bindable display values for a finished board: chat
 * flags, East and West suit strings, partner name, age text, star or point result, final contract,
 * declarer and doubling action. The constructor runs chat, hands and then board setup, and that
 * order matters because InitBoardData reads NewChat, which InitChatData sets. The auction is split
 * on '|' once, and the same array goes to the three BiddingHelper-based readers. If any step
 * throws, the error is reported to App Center with the serialized board, and the properties not
 * yet set keep their defaults.
 */
using DorraNor.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Helpers;
using BridgeModel;
using Xamarin.Forms;

namespace DorraNor.Models
{
    public class FinishedBoardPreviewViewModel : BindableBase
    {
        public FinishedBoardPreviewViewModel(FinishedBoardPreview finishedBoardPreview)
        {
            try
            {
                // InitChatData must run before InitBoardData, because IsUnopened depends on
                // NewChat.
                InitChatData(finishedBoardPreview);
                InitBoardHandsData(finishedBoardPreview);
                InitBoardData(finishedBoardPreview);
            }
            catch (Exception ex)
            {
                // The whole board is attached as JSON so the failing input can be seen in the
                // crash report. The exception is not rethrown, so the caller still gets a partly
                // filled view model.
                var properties = new Dictionary<string, string> {
                    { "Finished board", JsonConvert.SerializeObject(finishedBoardPreview) } };

                Crashes.TrackError(ex, properties);
            }
        }

        private void InitBoardData(FinishedBoardPreview finishedBoard)
        {

            BoardNumber = finishedBoard.BoardNumber;
            // When the current player sat West, the partner is East. Any other player id, East or
            // not, gives the West name.
            PartnerName = finishedBoard.WestPlayerId == App.CurrentPlayer.PlayerId ?
                finishedBoard.EastPlayerName : finishedBoard.WestPlayerName;
            FromTopic = finishedBoard.TopicBoard;
            TimeDifference = ComposeTimeDifferenceString(DateTimeOffset.Now, finishedBoard.LastModified);
            // Exactly one of the two result flags is true: a board with Stars of 0 or less shows
            // points instead of stars.
            ShowStarsResult = finishedBoard.Stars > 0;
            ShowPointsResult = !ShowStarsResult;
            BuildPointScoredContractPresentation(finishedBoard.PointScoredContract);
            Points = finishedBoard.Points;
            // Star counts outside 1–3 match no case, so StarsIcon stays null.
            switch (finishedBoard.Stars)
            {
                case 1:
                    StarsIcon = "onestar_light.png";
                    break;
                case 2:
                    StarsIcon = "twostars_light.png";
                    break;
                case 3:
                    StarsIcon = "threestars_light.png";
                    break;
            }
            // This is null when ActualCalls is null. The split array is shared by the finished
            // call, declarer and doubling readers below.
            var calls = finishedBoard.ActualCalls?.Split('|');
            FinishedCall = GetFinishedCall(calls);
            Declarer = GetDeclarer(calls, finishedBoard.Dealer);
            LastFinishedCallDoublet = GetFinishedCallDoublingAction(calls);
            LastModified = finishedBoard.LastModified;
            // The board counts as unopened if it was never observed or if it has an unread chat
            // message.
            IsUnopened = !finishedBoard.IsObserved || NewChat;
            IsHidden = finishedBoard.IsHidden;
            DealsetCode = finishedBoard.DealsetCode;
        }

        /// <summary>
        /// The final suit call from the auction is converted to card-icon text and then formatted
        /// for display.
        /// </summary>
        private FormattedString GetFinishedCall(string[] calls)
        {
            return StringHelper.Format(
                GeneralCards.ConvertToCardIcon(
                    BiddingHelper.GetFinalSuitCall(calls)));
        }
        /// <summary>
        /// Returns null when the auction has no final suit call. Otherwise it returns the doubling
        /// action BiddingHelper finds for that call's index.
        /// </summary>
        private string GetFinishedCallDoublingAction(string[] calls)
        {
            var actionIndex = BiddingHelper.GetFinalSuitCallIndex(calls);

            if (actionIndex == null)
            {
                return null;
            }

            return BiddingHelper.GetFinalCallDoublingAction((int)actionIndex, calls);
        }

        /// <summary>
        /// Splits a contract such as "3NT(ew)" into the contract part and a declarer tag. An empty
        /// or whitespace input leaves every contract field unset.
        /// </summary>
        private void BuildPointScoredContractPresentation(string pointScoredContract)
        {
            if (string.IsNullOrWhiteSpace(pointScoredContract))
            {
                return;
            }

            // With no tag, the whole string is treated as the contract and both declarer fields
            // stay null.
            if (!pointScoredContract.Contains("("))
            {
                PointScoredContract = StringHelper
                    .Format(GeneralCards.ConvertToCardIcon(pointScoredContract));
                return;
            }

            // The split is at the first "(" and the tag keeps its parenthesis. For "3NT(ew)",
            // firstIndex is 3, contract is "3NT" and contractDeclarer is "(ew)".
            var firstIndex = pointScoredContract.IndexOf("(");
            var contract = pointScoredContract.Substring(0, firstIndex);
            var contractDeclarer = pointScoredContract.Substring(firstIndex);

            PointScoredContract = StringHelper.Format(GeneralCards.ConvertToCardIcon(contract));
            // Lowercasing makes the tag match case-insensitive. A pair tag fills both declarer
            // fields, a single-seat tag fills only the first, and an unknown tag fills neither.
            switch (contractDeclarer.ToLower())
            {
                case "(e)":
                    FinishedContractDeclarer = LocalizationResourceManager.Instance["E"];
                    break;
                case "(w)":
                    FinishedContractDeclarer = LocalizationResourceManager.Instance["W"];
                    break;
                case "(s)":
                    FinishedContractDeclarer = LocalizationResourceManager.Instance["S"];
                    break;
                case "(n)":
                    FinishedContractDeclarer = LocalizationResourceManager.Instance["N"];
                    break;
                case "(ns)":
                    FinishedContractDeclarer = LocalizationResourceManager.Instance["N"];
                    FinishedContractAdditionalDeclarer = LocalizationResourceManager.Instance["S"];
                    break;
                case "(ew)":
                    FinishedContractDeclarer = LocalizationResourceManager.Instance["E"];
                    FinishedContractAdditionalDeclarer = LocalizationResourceManager.Instance["W"];
                    break;
            }
        }

        private void InitChatData(FinishedBoardPreview finishedBoard)
        {
            // An unread message takes precedence: NewChat is set and HasChat is forced false, so
            // only one indicator shows. Otherwise NewChat stays false and HasChat mirrors
            // HasMessages.
            if (finishedBoard.HasUnreadMessage)
            {
                NewChat = true;
                HasChat = false;
                return;
            }
            HasChat = finishedBoard.HasMessages;
        }
        private void InitBoardHandsData(FinishedBoardPreview finishedBoard)
        {
            BoardId = finishedBoard.BoardId;
            // decks[0] holds West's hand and decks[1] holds East's, each parsed from its pipe
            // string.
            var decks = new[] { new Deck(), new Deck() };
            decks[0].FromPipeString(finishedBoard.WestHand);
            decks[1].FromPipeString(finishedBoard.EastHand);
            var array = decks[1].GetStringArray();
            decks[1].ComputeString();
            // The suit strings come from array positions 0 clubs, 1 diamonds, 2 hearts and 3
            // spades.
            EastHearts = array[2].ReplaceEmpty();
            EastDiamonds = array[1].ReplaceEmpty();
            EastClubs = array[0].ReplaceEmpty();
            EastSpades = array[3].ReplaceEmpty();
            decks[0].ComputeString();
            array = decks[0].GetStringArray();
            WestHearts = array[2].ReplaceEmpty();
            WestDiamonds = array[1].ReplaceEmpty();
            WestClubs = array[0].ReplaceEmpty();
            WestSpades = array[3].ReplaceEmpty();
        }

        /// <summary>
        /// Builds an age label in the largest fitting unit. Convert.ToInt32 rounds each total to
        /// the nearest whole number, with ties going to even. For example, 90 minutes gives
        /// TotalHours 1.5, which becomes 2 hours. 100 hours is over 72, so it shows TotalDays 4.17
        /// as 4 days. 29 seconds rounds to 0 minutes and falls through to the default "0" minute
        /// text, as do future timestamps.
        /// </summary>
        private string ComposeTimeDifferenceString(DateTimeOffset now, DateTimeOffset boardLastModified)
        {
            string result = "0 " + Resources.AppResources.Minute;
            TimeSpan timeDifference = now.Subtract(boardLastModified);
            int days = Convert.ToInt32(timeDifference.TotalDays);
            int hours = Convert.ToInt32(timeDifference.TotalHours);
            int minutes = Convert.ToInt32(timeDifference.TotalMinutes);

            if(hours > 72)
            {
                result = $"{days} {Resources.AppResources.Day}";
            }
            else if(hours > 0)
            {
                result = $"{hours} {Resources.AppResources.Hour}";
            }
            else if(minutes > 0)
            {
                result = $"{minutes} {Resources.AppResources.Minute}";
            }

            return result;
        }

        /// <summary>
        /// Returns the localized seat letter of the declarer. It returns null when there is no
        /// final suit call, when BiddingHelper finds no declarer, or when the position is not one
        /// of the four seats.
        /// </summary>
        public string GetDeclarer(string[] calls, PositionType dealer)
        {
            var finalCallIndex = BiddingHelper.GetFinalSuitCallIndex(calls);
            if (finalCallIndex == null)
            {
                return null;
            }
            // The seat for call number finalCallIndex + 1, counted from the dealer, is checked
            // with IsPlayer, and that flag is passed on to BiddingHelper.GetDeclarer.
            var isPlayer = BiddingHelper.IsPlayer(BiddingHelper.GetCallPositionByNumber((int)finalCallIndex + 1, dealer));
            var declarerPosition = BiddingHelper.GetDeclarer(calls, dealer, (int)finalCallIndex, isPlayer);
            if (declarerPosition == null)
            {
                return null;
            }
            return declarerPosition switch
            {
                PositionType.North => LocalizationResourceManager.Instance["N"],
                PositionType.East => LocalizationResourceManager.Instance["E"],
                PositionType.South => LocalizationResourceManager.Instance["S"],
                PositionType.West => LocalizationResourceManager.Instance["W"],
                _ => null,
            };
        }

        #region Properties
        private int boardId;
        /// <summary>
        /// Every setter below goes through SetProperty, so bindings are notified only when a value
        /// actually changes.
        /// </summary>
        public int BoardId { get => boardId; set => SetProperty(ref boardId, value); }

        private int boardNumber;
        public int BoardNumber { get => boardNumber; set => SetProperty(ref boardNumber, value); }

        private string partnerName;
        public string PartnerName { get => partnerName; set => SetProperty(ref partnerName, value); }

        private bool fromTopic;
        public bool FromTopic { get => fromTopic; set => SetProperty(ref fromTopic, value); }

        private bool newChat;
        public bool NewChat { get => newChat; set => SetProperty(ref newChat, value); }

        private bool hasChat;
        public bool HasChat { get => hasChat; set => SetProperty(ref hasChat, value); }

        private string westSpades;
        /// <summary>
        /// The eight suit strings are filled only by InitBoardHandsData.
        /// </summary>
        public string WestSpades { get => westSpades; set => SetProperty(ref westSpades, value); }

        private string westHearts;
        public string WestHearts { get => westHearts; set => SetProperty(ref westHearts, value); }

        private string westDiamonds;
        public string WestDiamonds { get => westDiamonds; set => SetProperty(ref westDiamonds, value); }

        private string westClubs;
        public string WestClubs { get => westClubs; set => SetProperty(ref westClubs, value); }

        private string eastSpades;
        public string EastSpades { get => eastSpades; set => SetProperty(ref eastSpades, value); }

        private string eastHearts;
        public string EastHearts { get => eastHearts; set => SetProperty(ref eastHearts, value); }

        private string eastDiamonds;
        public string EastDiamonds { get => eastDiamonds; set => SetProperty(ref eastDiamonds, value); }

        private string eastClubs;
        public string EastClubs { get => eastClubs; set => SetProperty(ref eastClubs, value); }

        private string timeDifference;
        public string TimeDifference { get => timeDifference; set => SetProperty(ref timeDifference, value); }

        private bool isUnopened;
        /// <summary>
        /// True when the board was never observed or has an unread chat.
        /// </summary>
        public bool IsUnopened { get => isUnopened; set => SetProperty(ref isUnopened, value); }

        private bool showPointsResult;
        /// <summary>
        /// ShowPointsResult and ShowStarsResult are set as opposites from the board's Stars value.
        /// </summary>
        public bool ShowPointsResult { get => showPointsResult; set => SetProperty(ref showPointsResult, value); }

        private FormattedString pointScoredContract;
        public FormattedString PointScoredContract 
        { 
            get => pointScoredContract; 
            set => SetProperty(ref pointScoredContract, value); 
        }

        private int points;
        public int Points { get => points; set => SetProperty(ref points, value); }

        private bool showStarsResult;
        public bool ShowStarsResult { get => showStarsResult; set => SetProperty(ref showStarsResult, value); }

        private FormattedString finishedCall;
        public FormattedString FinishedCall 
        {
            get => finishedCall;
            set => SetProperty(ref finishedCall, value); 
        }

        private string lastFinishedCallDoublet;
        public string LastFinishedCallDoublet { get => lastFinishedCallDoublet; set => SetProperty(ref lastFinishedCallDoublet, value); }

        private string declarer;
        public string Declarer { get => declarer; set => SetProperty(ref declarer, value); }

        private string starsIcon;
        public string StarsIcon { get => starsIcon; set => SetProperty(ref starsIcon, value); }

        private DateTimeOffset lastModified;
        public DateTimeOffset LastModified { get => lastModified; set => SetProperty(ref lastModified, value); }

        private string finishedContractDeclarer;
        /// <summary>
        /// Holds the first or only seat from the contract's declarer tag.
        /// </summary>
        public string FinishedContractDeclarer
        {
            get => finishedContractDeclarer;
            set => SetProperty(ref finishedContractDeclarer, value);
        }
        private string finishedContractAdditionalDeclarer;
        /// <summary>
        /// Set only for the "(ns)" and "(ew)" pair tags; otherwise it stays null.
        /// </summary>
        public string FinishedContractAdditionalDeclarer
        {
            get => finishedContractAdditionalDeclarer;
            set => SetProperty(ref finishedContractAdditionalDeclarer, value);
        }

        private bool isHidden;
        public bool IsHidden { get => isHidden; set => SetProperty(ref isHidden, value); }

        private string dealsetCode;
        public string DealsetCode { get => dealsetCode; set => SetProperty(ref dealsetCode, value); }
        #endregion 
    }
}
