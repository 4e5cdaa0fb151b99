/*
 * Models a bidding board where the actual calls are built against a list of robot calls. Board
 * keeps the dealer, both call lists, the hands, and player, chat and observing data.
 * InitCallsAndHands loads the robot calls first, then the actual calls, which borrow explanations
 * from the robot list, then the West and East hands. AddNextBid then appends the robot's next
 * call, chosen from the robot list and the auction so far, until IsFinished holds. Card is a
 * single call and its pipe-separated text form, CompactBoard holds board data as flat strings, and
 * Sacrifice pairs two bid strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.Enum;
using BridgeModel;

namespace DorraNor.Models.BoardModel
{
    public class Board
    {
        public int Number;
        /// <summary>
        /// Robot calls read by index against ActualCalls: entry n is the call expected as call n of
        /// the auction.
        /// </summary>
        public List<Card> RoboCalls = new List<Card>();
        /// <summary>
        /// Calls made so far; call n was made by the seat ToPositionInt(n) gives, counting from the
        /// dealer.
        /// </summary>
        public List<Card> ActualCalls = new List<Card>();
        /// <summary>
        /// All four decks are created by the constructor, but SetHands fills only index 0 from the
        /// West string and index 2 from the East string.
        /// </summary>
        public Deck[] hands = new Deck[4];
        public PositionType Dealer;
        public Sacrifice Sacr1;
        public Sacrifice Sacr2;
        public Sacrifice Sacr3;
        public int baseBoardNumber;
        public int PartnerId;

        public Board()
        {
            for (int i = 0; i < 4; i++)
            {
                hands[i] = new Deck();
            }
        }

        public int Id { get; set; }
        public int PlayerId { get; set; }
        public string Email { get; set; }
        public DateTimeOffset? CreateDate { get; set; }
        public DateTimeOffset LastModified { get; set; }
        public int Stars { get; set; }
        public PositionType LeaderPosition { get; set; }
        public ObservingStatus WestObservingStatus { get; set; }

        public ObservingStatus EastObservingStatus { get; set; }
        public string OneStarResults { get; set; }
        public string TwoStarResults { get; set; }
        public string ThreeStarResults { get; set; }
        public string Vulnerable { get; set; }
        public int WestPlayerId { get; set; }
        public string WestNickName { get; set; }
        public string WestFirstName { get; set; }
        public string WestLastName { get; set; }
        public string WestEmail { get; set; }
        public int EastPlayerId { get; set; }
        public string EastNickName { get; set; }
        public string EastFirstName { get; set; }
        public string EastLastName { get; set; }
        public string EastEmail { get; set; }
        public int CompactBoardId { get; internal set; }
        public ChatModel LastMessage { get; set; }
        public bool ActiveChat => LastMessage != null;
        public int? TopicId { get; set; }
        public bool HasTopics => TopicId.HasValue;
        public string TopicName => $"Topic {TopicId}";
        public string Notes { get; set; }

        /// <summary>
        /// Stores a message by the current player with no read date, so ActiveChat becomes true and
        /// PlayerHasUnreadMessages returns false for that player.
        /// </summary>
        internal void SetActiveChat()
        {
            LastMessage = new ChatModel { PlayerId = App.CurrentPlayer.PlayerId };
        }

        /// <summary>
        /// True only when the last message came from someone other than playerId and has no read
        /// date; with no message, or one written by playerId, it is false.
        /// </summary>
        public bool PlayerHasUnreadMessages(int playerId)
        {
            if (LastMessage == null) return false;

            if (LastMessage.PlayerId != playerId)
                return !LastMessage.ReadDateUtc.HasValue;

            return false;
        }

        /// <summary>
        /// Any id other than WestPlayerId, including an unknown one, is checked against the East
        /// status.
        /// </summary>
        public bool IsNotOpenedByPlayer(int playerId)
        {
            return playerId == WestPlayerId ? WestObservingStatus == ObservingStatus.UnOpened : EastObservingStatus == ObservingStatus.UnOpened;
        }

        /// <summary>
        /// Keeps the largest call by CompareTo; a leading pass is replaced by whatever call
        /// follows, so the result is a pass only if every call is a pass, and null if there are
        /// none. Example: 1H, X, pass gives 1H, because X and pass rank below any level call.
        /// </summary>
        private Card HighestBid
        {
            get
            {
                Card maxBid = null;
                foreach (Card bid in ActualCalls)
                {
                    if (maxBid == null || maxBid.IsPass) { maxBid = bid; }
                    if (bid.CompareTo(maxBid) > 0) { maxBid = bid; }
                }
                return maxBid;
            }
        }

        /// <summary>
        /// Reports whether the side on turn has already named suit, taking each call's seat from
        /// its index through ToPositionInt.
        /// </summary>
        private bool AlreadyBidThisColor(Suit suit, PositionType turn)
        {
            for (int i = 0; i < ActualCalls.Count; i++)
            {
                // Compares parity only, so the call's side counts as the side of turn, not just
                // that seat. Passes, doubles, redoubles and NT never count.
                if (ToPositionInt(i) % 2 == (int)turn % 2 && !ActualCalls[i].IsSpecial && ActualCalls[i].Suit == suit)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parses a pipe-terminated call string and gives each call the explanation of the first
        /// robot call with the same technical string, wherever it sits in roboCalls; calls with no
        /// match get a null explanation, and blank input gives an empty list.
        /// </summary>
        public static List<Card> ActualCallFromBidAndExplanationString(string serializedActualCalls, List<Card> roboCalls)
        {
            var actualCalls = new List<Card>();
            if (string.IsNullOrWhiteSpace(serializedActualCalls)) return actualCalls;

            // Example: "1H||" splits into "1H", "" and "", so the loop reads 1H and an empty
            // string, which FromBidString turns into a pass.
            var strings = serializedActualCalls.Split('|');
            for (int i = 0; i < strings.Length - 1; i++) //-1 because after each card comes a |, just see this as a Trim
            {
                var bid = Card.FromBidString(strings[i]);

                // Matching is by text alone, so a repeated call such as a second pass gets the
                // same explanation as the first matching robot call.
                Card roboCall = roboCalls.FirstOrDefault(n => n.ToTechnicalString() == bid.ToTechnicalString());

                bid.Explanation = roboCall?.Explanation;

                actualCalls.Add(bid);
            }

            return actualCalls;
        }

        private PositionType ToPositionType(int callNumber)
        {
            return (PositionType)(ToPositionInt(callNumber));
        }

        /// <summary>
        /// Maps a call index to seat 1 to 4 as (dealer + index) mod 4, with 0 read as 4. Example:
        /// dealer 3 and index 1 give 0, so seat 4; index 2 gives seat 1.
        /// </summary>
        private int ToPositionInt(int callNumber)
        {
            int position = ((int)Dealer + callNumber) % 4;
            if (position == 0) { position = 4; }
            return position;
        }

        /// <summary>
        /// The next call's index is the number of calls already made, so the seat follows on from
        /// the last caller.
        /// </summary>
        public PositionType WhoseTurnIsIt()
        {
            return ToPositionType(ActualCalls.Count);
        }

        /// <summary>
        /// True when every actual call equals the robot call at the same index, and false whenever
        /// ActualCalls is longer than RoboCalls; an empty ActualCalls counts as matching.
        /// </summary>
        private bool ActualBidsMatchRoboBids
        {
            get
            {
                if (ActualCalls.Count > RoboCalls.Count) return false;
                return !ActualCalls.Where((t, i) => !t.Equals(RoboCalls[i])).Any();
            }
        }

        /// <summary>
        /// Does not check IsFinished itself, but once the auction has ended NextNorthSouthBid
        /// yields a pass.
        /// </summary>
        public void AddNextBid()
        {
            ActualCalls.Add(NextNorthSouthBid);
        }

        /// <summary>
        /// Takes the robot call at index ActualCalls.Count. NT, X and XX are played only while the
        /// auction so far follows RoboCalls exactly. A suit bid must outrank HighestBid, and is
        /// then played unless the opponents have named its suit and this side has not. A finished
        /// auction, an exhausted robot list or a call that does not outrank gives a pass.
        /// </summary>
        private Card NextNorthSouthBid
        {
            get
            {
                if (!IsFinished)
                {
                    if (RoboCalls.Count <= ActualCalls.Count)
                    {
                        return Card.CreatePassCard();
                    }

                    Card fromRobo = RoboCalls[ActualCalls.Count];
                    // NT is never compared with HighestBid here; only the prefix match decides,
                    // and when it fails control falls through to the final pass.
                    if (fromRobo.IsNT || fromRobo.IsDoublet || fromRobo.IsReDoublet)
                    {
                        if (ActualBidsMatchRoboBids)
                        {
                            return fromRobo;
                        }
                    }
                    else if (HighestBid == null || fromRobo.CompareTo(HighestBid) > 0)
                    {
                        // Example: after 1H by this side and 2C by the opponents, a robot 2H
                        // outranks 2C and is played because this side named hearts, while a robot
                        // 3C becomes a pass.
                        bool alreadyBidThisColor = AlreadyBidThisColor(fromRobo.Suit, WhoseTurnIsIt());
                        // Adding one flips the parity, so this asks about the opponents even when
                        // the sum runs past the highest seat value.
                        bool oppIsBiddingThisColor = AlreadyBidThisColor(fromRobo.Suit, WhoseTurnIsIt() + 1);
                        if (alreadyBidThisColor)
                        {
                            return fromRobo;
                        }
                        else if (oppIsBiddingThisColor)
                        {
                            return Card.CreatePassCard();
                        }
                        else
                        {
                            return fromRobo;
                        }
                    }
                }

                return Card.CreatePassCard();
            }
        }

        /// <summary>
        /// Counts the run of passes at the end; the auction is over once there are at least four
        /// calls and that run is three or more. Example: 1H, pass, pass, pass ends it; three
        /// opening passes do not, but a fourth does.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                if (ActualCalls.Count <= 3) return false;

                int numPassesInRow = 0;
                foreach (Card bid in ActualCalls)
                {
                    if (bid.IsPass)
                    {
                        numPassesInRow++;
                    }
                    else
                    {
                        numPassesInRow = 0;
                    }
                }
                return numPassesInRow >= 3;
            }
        }

        /// <summary>
        /// Every call is followed by '|' and a pass is written as an empty string, so [1H, pass]
        /// becomes "1H||", the form the parsers read back after dropping the last empty piece.
        /// </summary>
        public string GetBidString(List<Card> calls)
        {
            string serializedBids = "";
            foreach (Card bid in calls)
            {
                string bidString = bid.ToBidString();
                serializedBids += bidString + '|';
            }
            return serializedBids;
        }

        /// <summary>
        /// Uses the same order and layout as GetBidString so piece i lines up with call i; a null
        /// explanation becomes an empty piece.
        /// </summary>
        public string GetExplanationString(List<Card> calls)
        {
            string serializedExplanations = "";
            foreach (Card bid in calls)
            {
                string expl = bid.Explanation;
                serializedExplanations += expl + '|';
            }
            return serializedExplanations;
        }

        /// <summary>
        /// Pairs each call with the explanation at the same index; when explanations are blank or
        /// fewer than calls, the extra calls keep a null explanation.
        /// </summary>
        public static List<Card> FromBidAndExplanationString(string calls, string explanations)
        {
            var parsedCalls = new List<Card>();
            if (string.IsNullOrWhiteSpace(calls)) return parsedCalls;

            var callStrings = calls.Split('|');
            var explanationStrings = string.IsNullOrWhiteSpace(explanations) ? new string[] { } : explanations.Split('|');
            for (int i = 0; i < callStrings.Length - 1; i++) //-1 because after each card comes a |, just see this as a Trim
            {
                var bid = Card.FromBidString(callStrings[i]);
                if (explanationStrings.Length > i) bid.Explanation = explanationStrings[i];
                parsedCalls.Add(bid);
            }

            return parsedCalls;
        }

        /// <summary>
        /// Robot calls must be loaded first, because actual calls copy explanations from them and
        /// may be seeded with their first entry.
        /// </summary>
        public void InitCallsAndHands(string roboCalls, string roboCallsExplanation, string actualCalls, string handWest, string handEast)
        {
            SetRoboCalls(roboCalls, roboCallsExplanation);
            SetActualCalls(actualCalls);
            SetHands(handWest, handEast);
        }

        private void SetRoboCalls(string roboCalls, string roboCallsExplanation)
        {
            RoboCalls = FromBidAndExplanationString(roboCalls, roboCallsExplanation);
        }

        /// <summary>
        /// An empty string leaves the current ActualCalls as they are rather than clearing them.
        /// </summary>
        private void SetActualCalls(string actualCalls)
        {
            if (!string.IsNullOrEmpty(actualCalls))
            {
                ActualCalls = ActualCallFromBidAndExplanationString(actualCalls, RoboCalls);
            }
            // With no calls yet and East or West as dealer, the robot's first call becomes the
            // opening call; this needs RoboCalls to hold at least one call.
            if (ActualCalls.Count == 0)
            {
                if (Dealer.Equals(PositionType.East) || Dealer.Equals(PositionType.West))
                {
                    ActualCalls.Add(RoboCalls[0]);
                }
            }
        }

        /// <summary>
        /// Indexes 1 and 3 keep the empty decks made by the constructor.
        /// </summary>
        private void SetHands(string handWest, string handEast)
        {
            hands[0].FromPipeString(handWest);
            hands[2].FromPipeString(handEast);
        }
    }

    /// <summary>
    /// One call: a level with a suit, a level in NT, or a pass, X or XX flagged by the booleans.
    /// Pass, X and XX leave Suit and the level at their defaults, and NT leaves Suit at its
    /// default.
    /// </summary>
    public class Card : IComparable
    {
        /// <summary>
        /// Suits index these tables from 0 by (int)Suit, so suits 0 to 3 are clubs, diamonds,
        /// hearts and spades, the rank order CompareTo uses; levels index utfValue by (int)Value -
        /// 1.
        /// </summary>
        private static readonly string[] utfSuit = { "♣", "♦", "♥", "♠" };
        private static readonly string[] stringSuit = { "C", "D", "H", "S" };
        private static readonly string[] utfValue = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
        public readonly Suit Suit;
        private readonly Value _value;
        public string Explanation { get; set; }
        /// <summary>
        /// Multiplier in Number; it exceeds every suit index, so each suit and value pair gets its
        /// own number.
        /// </summary>
        private static readonly int numCardValues = 14;

        public Card(Suit suit, string valueString)
        {
            Suit = suit;
            _value = FromValueString(valueString);
        }

        public Card(bool isPass, bool isDoublet, bool isRedoublet)
        {
            IsPass = isPass;
            IsDoublet = isDoublet;
            IsReDoublet = isRedoublet;
        }

        /// <summary>
        /// obj must be a Card or null, because any other type fails the cast. Pass, X and XX match
        /// by kind alone, NT matches by level only, and calls of different kinds never match.
        /// </summary>
        public override bool Equals(object obj)
        {
            Card o = (Card)obj;
            if (o == null) { return false; }
            if (this.IsPass && o.IsPass) { return true; }
            if (this.IsDoublet && o.IsDoublet) { return true; }
            if (this.IsReDoublet && o.IsReDoublet) { return true; }
            if (this.IsDoublet && o.IsReDoublet) { return false; }
            if (this.IsReDoublet && o.IsDoublet) { return false; }
            if (this.IsNT && o.IsNT) { return _value == o._value; }
            if (this.IsNT && o._value == Value.One && o.Suit == Suit.Club) { return false; }
            return !IsSpecial && !o.IsSpecial && Suit == o.Suit && _value == o._value;
        }

        public Card(string valueString, bool isNT)
        {
            _value = FromValueString(valueString);
            IsNT = isNT;
        }

        public Card(Suit suit, Value value)
        {
            Suit = suit;
            _value = value;
        }

        /// <summary>
        /// Reads what ToBidString writes: empty or "pass" in any case is a pass, an "NT" ending
        /// gives NT with the first character as level, "X" and "XX" are doubles, and otherwise the
        /// first character is the level and the second the suit letter, as "3H" gives "3" and "H".
        /// </summary>
        public static Card FromBidString(string bidString)
        {
            if (string.IsNullOrEmpty(bidString) || bidString.ToLower().Equals("pass"))
            {
                return CreatePassCard();

            }
            if (bidString.EndsWith("NT")) { return new Card(bidString[0].ToString(), true); }

            if (bidString.Equals("X")) { return CreateDoubletCard(); }

            if (bidString.Equals("XX")) { return CreateRedoubletCard(); }

            return new Card(FromSuitString(bidString[1].ToString()), FromValueString(bidString[0].ToString()));
        }

        public static Card CreatePassCard()
        {
            return new Card(true, false, false);
        }

        private static Card CreateDoubletCard()
        {
            return new Card(false, true, false);
        }

        private static Card CreateRedoubletCard()
        {
            return new Card(false, false, true);
        }

        public static string ToUTF(Suit suit)
        {
            return utfSuit[(int)suit];
        }


        /// <summary>
        /// Assumes Value members start at 1: a Value of 11 reads index 10, "J".
        /// </summary>
        public static string ToUTF(Value value)
        {
            return utfValue[(int)value - 1];
        }

        /// <summary>
        /// Tries every Value against utfValue and throws for any text not found there.
        /// </summary>
        public static Value FromValueString(string valueString)
        {
            foreach (Value value in Enum.GetValues(typeof(Value)))
            {
                if (ToUTF(value).Equals(valueString))
                {
                    return value;
                }
            }
            throw new Exception("Invalid Card Value:" + valueString);
        }


        /// <summary>
        /// A pass becomes an empty string, which FromBidString turns back into a pass; level calls
        /// give the level then the suit letter, as "3H".
        /// </summary>
        public string ToBidString()
        {
            if (IsPass) { return ""; }
            if (IsDoublet) { return "X"; }
            if (IsReDoublet) { return "XX"; }
            if (IsNT) { return ToUTF(_value) + "NT"; }

            return ToUTF(_value) + ToSuitString(Suit);
        }

        public static string ToSuitString(Suit suit)
        {
            return stringSuit[(int)suit];
        }

        /// <summary>
        /// Throws for any text that is not one of the four suit letters.
        /// </summary>
        public static Suit FromSuitString(string suitString)
        {
            foreach (Suit value in Enum.GetValues(typeof(Suit)))
            {
                if (ToSuitString(value).Equals(suitString))
                {
                    return value;
                }
            }
            throw new Exception("Invalid Card Suit:" + suitString);
        }

        /// <summary>
        /// Level minus 10, floored at 0. Example: a Value of 14 ("A") gives 4, 11 ("J") gives 1,
        /// and 10 gives 0.
        /// </summary>
        public int HandValue => (int)_value - 10 <= 0 ? 0 : (int)_value - 10;

        /// <summary>
        /// Pass, X and XX rank below every level call and equal to each other. Between level calls
        /// the level decides first, then the suit index, with NT counted as 5 above all. Example:
        /// 2C beats 1NT on level, and 1NT beats 1S because 5 tops the spade index.
        /// </summary>
        public int CompareTo(object obj)
        {
            Card o = (Card)obj;
            if (IsPass || IsDoublet || IsReDoublet) { if (!o.IsPass && !o.IsDoublet && !o.IsReDoublet) { return -1; } }
            if (o.IsPass || o.IsDoublet || o.IsReDoublet) { if (!IsPass && !IsDoublet && !IsReDoublet) { return 1; } }
            if (IsPass || o.IsPass || IsDoublet || o.IsDoublet || IsReDoublet || o.IsReDoublet) { return 0; }
            if (_value != o._value) { return _value.CompareTo(o._value); }
            int suitRank = IsNT ? 5 : (int)this.Suit;
            int otherSuitRank = o.IsNT ? 5 : (int)o.Suit;
            return suitRank.CompareTo(otherSuitRank);
        }

        /// <summary>
        /// Example: Suit 2 and Value 5 give 2 + 14 * 5 = 72.
        /// </summary>
        public int Number => (int)Suit + numCardValues * (int)_value;

        /// <summary>
        /// Puts the suit symbol before the level, as "♥3", while ToDisplayString puts it after.
        /// </summary>
        public override string ToString()
        {
            if (IsPass) { return "Pass"; }
            if (IsDoublet) { return "X"; }
            if (IsReDoublet) { return "XX"; }
            return IsNT ? (ToUTF(_value) + "NT") : (ToUTF(Suit) + ToUTF(_value));

        }

        /// <summary>
        /// Matches ToBidString except that a pass reads "Pass"; robot explanations are matched on
        /// this text.
        /// </summary>
        public string ToTechnicalString()
        {
            if (IsPass) { return "Pass"; }
            if (IsDoublet) { return "X"; }
            if (IsReDoublet) { return "XX"; }
            return IsNT ? (ToUTF(_value) + "NT") : (ToUTF(_value) + ToSuitString(Suit));
        }

        public string ToDisplayString()
        {
            if (IsPass) { return "Pass"; }
            if (IsDoublet) { return "X"; }
            if (IsReDoublet) { return "XX"; }
            return IsNT ? (ToUTF(_value) + "NT") : (ToUTF(_value) + ToUTF(Suit));
        }

        public bool IsPass { get; }
        public bool IsDoublet { get; }
        public bool IsReDoublet { get; }
        public bool IsNT { get; }
        public bool IsSpecial => IsPass || IsDoublet || IsReDoublet || IsNT;
    }

    /// <summary>
    /// Board data in flat form, with calls, explanations, hands and sacrifice bids held as strings
    /// and Dealer as an int.
    /// </summary>
    public class CompactBoard
    {
        public bool IsFinished;

        public int Id { get; set; }
        public int Number { get; set; }
        public int BaseBoardNumber { get; set; }
        public string TopicTitle { get; set; }
        public int Stars { get; set; }
        public int Points { get; set; }
        public string IMP { get; set; }
        public string PointScoredContract { get; set; }
        public string PointRewardedContracts { get; set; }
        public PositionType LeaderPosition { get; set; }
        public ObservingStatus WestObservingStatus { get; set; }
        public ObservingStatus EastObservingStatus { get; set; }
        public string OneStarResults { get; set; }
        public string TwoStarResults { get; set; }
        public string ThreeStarResults { get; set; }
        public int WestPlayerId { get; set; }
        public string WestNickName { get; set; }
        public string WestFirstName { get; set; }
        public string WestLastName { get; set; }
        public string WestEmail { get; set; }
        public int EastPlayerId { get; set; }
        public string EastNickName { get; set; }
        public string EastFirstName { get; set; }
        public string EastLastName { get; set; }
        public string EastEmail { get; set; }
        public DateTimeOffset? CreateDate { get; set; }
        public DateTimeOffset LastModified { get; set; }
        public int Dealer { get; set; }
        public string Vulnerable { get; set; }
        public string RoboCalls { get; set; }
        public string RoboCallsExplanation { get; set; }
        public string ActualCalls { get; set; }
        public string Sacr1NS { get; set; }
        public string Sacr2NS { get; set; }
        public string Sacr3NS { get; set; }
        public string Sacr1EW { get; set; }
        public string Sacr2EW { get; set; }
        public string Sacr3EW { get; set; }
        public string HandWest { get; set; }
        public string HandEast { get; set; }
        public int PartnerId { get; set; }
        public int PlayerId { get; set; }
        public ChatModel LastMessage { get; set; }
        public int? TopicId { get; set; }
        public string PlayerNotes { get; set; }
        public string PartnerNotes { get; set; }
        /// <summary>
        /// A non-blank IMP string marks the point reward system.
        /// </summary>
        public bool IsPointRewardSystem => !string.IsNullOrWhiteSpace(IMP);

        /// <summary>
        /// Routes to the current player's own notes: PlayerNotes when App.CurrentPlayer is
        /// PlayerId, otherwise PartnerNotes.
        /// </summary>
        public string MyNotes
        {
            get => App.CurrentPlayer.PlayerId == PlayerId ? PlayerNotes : PartnerNotes;
            set
            {
                if (App.CurrentPlayer.PlayerId == PlayerId)
                {
                    PlayerNotes = value;
                }
                else
                {
                    PartnerNotes = value;
                }
            }
        }
    }

    /// <summary>
    /// Holds one bid string for each side.
    /// </summary>
    public class Sacrifice
    {
        public string BidNS, BidEW;
        public Sacrifice(string NS, string EW)
        {
            BidEW = EW;
            BidNS = NS;
        }
    }
}
