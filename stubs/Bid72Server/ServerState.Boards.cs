// Stand-in backend: the deals, the boards and the game on them, in memory. Deals are dealt at
// random and numbered in sequence (1, 2, ...), but for a contest round's deals, which take the
// round's board numbers; dealer and vulnerability follow the number as in bridge. A board is one
// pair's auction on a deal: the two players sit West (the player who made
// the board) and East (the partner), the seats 001's BiddingHelper.IsPlayer names; North and South
// are robots that pass as soon as it is their turn. A finished board is ranked against the other
// pairs who finished the same deal: the more pairs reached its final contract, the better.
using System;
using System.Collections.Generic;
using System.Linq;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Extensions;
using Belnolin.Core.Shared.Helpers;
using Belnolin.Core.Shared.Infrastructure;
using Belnolin.Core.Shared.Models;
using Microsoft.AspNetCore.Http;

namespace Bid72Server
{
    public partial class ServerState
    {
        /// <summary>How many deals a topic holds; its boards are dealt from these.</summary>
        public const int DealsPerTopic = 10;

        public Dictionary<int, Deal> Deals { get; } = new Dictionary<int, Deal>();

        public List<Board> Boards { get; } = new List<Board>();

        /// <summary>Per player, the partners hidden with api/partnership/disable-with-partner.</summary>
        public Dictionary<int, HashSet<int>> HiddenPartners { get; } = new Dictionary<int, HashSet<int>>();

        /// <summary>The answer for the requesting player, under the state's lock; 401 without one.</summary>
        public IResult Answer(HttpContext context, Func<Player, IResult> answer)
        {
            lock (this)
            {
                var player = PlayerOf(context);
                return player == null ? Results.Unauthorized() : answer(player);
            }
        }

        /// <summary>The answer on one of the requesting player's boards; 404 when it is not one.</summary>
        public IResult AnswerOnBoard(HttpContext context, int boardId, Func<Player, Board, IResult> answer) =>
            Answer(context, player => BoardOf(player, boardId) is Board board ? answer(player, board) : Results.NotFound());

        public IEnumerable<Board> BoardsOf(Player player) => Boards.Where(b => b.Seats(player.Id));

        /// <summary>The players one has boards with, but for those one has hidden.</summary>
        public IEnumerable<Player> PartnersOf(Player player) =>
            BoardsOf(player).Select(b => b.PartnerOf(player.Id)).Distinct()
                .Where(id => !(HiddenPartners.GetValueOrDefault(player.Id)?.Contains(id) ?? false))
                .Select(FindPlayer).OrderBy(p => p.NickName, StringComparer.OrdinalIgnoreCase);

        /// <summary>The player's board with this id, or null.</summary>
        public Board BoardOf(Player player, int boardId) => Boards.FirstOrDefault(b => b.Id == boardId && b.Seats(player.Id));

        public int ActiveBoardsWith(Player player, int partnerId) =>
            BoardsOf(player).Count(b => !b.IsFinished && b.PartnerOf(player.Id) == partnerId);

        /// <summary>A guru plays at most Constants.MaximumGuruBoardsDefault active boards with one player.</summary>
        public bool GuruLimitReached(Player player, Player partner) =>
            partner.GuruLevel != DifficultyLevel.None && ActiveBoardsWith(player, partner.Id) >= Constants.MaximumGuruBoardsDefault;

        /// <summary>
        /// The first deal (of the topic, or without topic) that none of the players has a board on;
        /// a new deal when there is none, unless the topic already holds DealsPerTopic deals (null).
        /// </summary>
        public Deal NextDeal(int? topicId, params int[] playerIds)
        {
            var deals = Deals.Values.Where(d => d.TopicId == topicId && d.EventRoundId == null).OrderBy(d => d.Number).ToList();
            var unplayed = deals.FirstOrDefault(d => !Boards.Any(b => b.Deal == d && playerIds.Any(b.Seats)));
            if (unplayed != null)
                return unplayed;
            if (topicId != null && deals.Count >= DealsPerTopic)
                return null;
            var deal = new Deal { Number = Deals.Values.Count(d => d.EventRoundId == null) + 1, TopicId = topicId, Hands = Deal.Shuffle() };
            Deals.Add(deal.Number, deal);
            return deal;
        }

        public Board CreateBoard(Player player, Player partner, Deal deal)
        {
            var board = new Board { Id = NextId(), Deal = deal, WestId = player.Id, EastId = partner.Id };
            board.RobotsPass();
            Boards.Add(board);
            // A new board makes them partners again for both.
            HiddenPartners.GetValueOrDefault(player.Id)?.Remove(partner.Id);
            HiddenPartners.GetValueOrDefault(partner.Id)?.Remove(player.Id);
            return board;
        }

        /// <summary>
        /// The contracts the pairs who finished the deal reached, most often reached first; contracts
        /// reached equally often share a group.
        /// </summary>
        public List<string[]> ContractGroups(int boardNumber) =>
            Boards.Where(b => b.Deal.Number == boardNumber && b.IsFinished)
                .GroupBy(b => b.Contract.Contract)
                .GroupBy(g => g.Count(), g => g.Key)
                .OrderByDescending(g => g.Key)
                .Select(g => g.OrderBy(c => c, StringComparer.Ordinal).ToArray())
                .ToList();

        /// <summary>Points of a finished board: 10 for the most often reached contract, 9 for the next, down to 1.</summary>
        public int PointsOf(Board board)
        {
            var rank = ContractGroups(board.Deal.Number).FindIndex(g => g.Contains(board.Contract.Contract));
            return 10 - Math.Min(rank, 9);
        }

        /// <summary>Stars of a finished board: 3 for the most often reached contract, 2 for the next, 1 for the others.</summary>
        public int StarsOf(Board board)
        {
            var rank = ContractGroups(board.Deal.Number).FindIndex(g => g.Contains(board.Contract.Contract));
            return Math.Max(3 - rank, 1);
        }

        /// <summary>The groups worth 10, 9, ... points, '|' separated as PointContractsDeserializer reads them.</summary>
        public string PointRewardedContracts(int boardNumber)
        {
            var groups = ContractGroups(boardNumber);
            var worth = groups.Take(9).ToList();
            if (groups.Count > 9)
                worth.Add(groups.Skip(9).SelectMany(g => g).ToArray());
            return string.Join("|", worth.Select(g => string.Join(", ", g)));
        }

        /// <summary>
        /// The correct bidding of a topic deal: the auction the most pairs who finished the deal bid
        /// (of equally frequent ones, the first finished), as the app reads RoboCalls; null before any.
        /// </summary>
        public string CorrectCalls(Deal deal) =>
            Boards.Where(b => b.Deal == deal && b.IsFinished)
                .GroupBy(b => b.ActualCalls)
                .OrderByDescending(g => g.Count())
                .Select(g => g.Key)
                .FirstOrDefault();

        /// <summary>The topic of seed.json with this id, or null.</summary>
        public SeedTopic FindTopic(int? topicId) => Topics.FirstOrDefault(t => t.Id == topicId);

        /// <summary>The difficulty of the topic's level, or of its bundle's level.</summary>
        public DifficultyLevel? DifficultyOf(SeedTopic topic)
        {
            var topicOf = TopicOf(topic);
            return topicOf.TopicLevelDifficulty ?? topicOf.BundleLevelDifficulty;
        }

        /// <summary>The player's finished boards on the topic.</summary>
        public List<Board> FinishedOnTopic(Player player, int topicId) =>
            BoardsOf(player).Where(b => b.IsFinished && b.Deal.TopicId == topicId).ToList();

        /// <summary>
        /// The star ranking of the players who finished topic boards with the partner: the stars
        /// those boards earned, most first; the requesting player's line is "green".
        /// </summary>
        public object Ranking(Player player, int partnerId)
        {
            var lines = Boards.Where(b => b.IsFinished && b.Deal.TopicId != null && b.Seats(partnerId))
                .GroupBy(b => b.PartnerOf(partnerId))
                .Select(g => new { Player = FindPlayer(g.Key), Stars = g.Sum(StarsOf) })
                .OrderByDescending(l => l.Stars)
                .ThenBy(l => l.Player.NickName, StringComparer.OrdinalIgnoreCase)
                .ToList();
            return new
            {
                Rankings = lines.Select((l, i) => new { Position = i + 1, PlayerName = l.Player.NickName, l.Stars, Color = l.Player.Id == player.Id ? "green" : "" }).ToArray(),
                TotalNumOfPlayers = lines.Count,
            };
        }

        /// <summary>The contracts worth 1, 2 and 3 stars.</summary>
        public string[] StarResults(int boardNumber)
        {
            var groups = ContractGroups(boardNumber);
            return new[]
            {
                string.Join(", ", groups.Skip(2).SelectMany(g => g)),
                string.Join(", ", groups.Skip(1).Take(1).SelectMany(g => g)),
                string.Join(", ", groups.Take(1).SelectMany(g => g)),
            };
        }
    }

    /// <summary>Four hands and what the board number gives them.</summary>
    public class Deal
    {
        static readonly string[] Vulnerabilities =
            { "None", "NS", "EW", "All", "NS", "EW", "All", "None", "EW", "All", "None", "NS", "All", "None", "NS", "EW" };

        static readonly PositionType[] Dealers = { PositionType.North, PositionType.East, PositionType.South, PositionType.West };

        public int Number { get; set; }
        public int? TopicId { get; set; }

        /// <summary>The contest round the deal belongs to: its boards are dealt only to pairs who buy the round.</summary>
        public int? EventRoundId { get; set; }

        /// <summary>Indexed by (int)PositionType - 1: West, North, East, South.</summary>
        public string[] Hands { get; set; }

        public PositionType Dealer => Dealers[(Number - 1) % 4];
        public string Vulnerable => Vulnerabilities[(Number - 1) % 16];
        public string Hand(PositionType seat) => Hands[(int)seat - 1];

        /// <summary>
        /// 52 cards shuffled into four hands, each "clubs|diamonds|hearts|spades" with ranks high to
        /// low and "10" for the ten, as the app's Deck reads them.
        /// </summary>
        public static string[] Shuffle()
        {
            var cards = Enumerable.Range(0, 52).ToArray();
            Random.Shared.Shuffle(cards);
            return Enumerable.Range(0, 4).Select(seat =>
            {
                var hand = cards.Skip(13 * seat).Take(13).ToList();
                return string.Join("|", Enumerable.Range(0, 4).Select(suit => string.Concat(hand
                    .Where(c => c / 13 == suit).Select(c => c % 13 + 2).OrderByDescending(r => r)
                    .Select(r => r switch { 14 => "A", 13 => "K", 12 => "Q", 11 => "J", _ => r.ToString() }))));
            }).ToArray();
        }
    }

    /// <summary>One pair's auction on a deal, with its notes and chat.</summary>
    public class Board
    {
        public int Id { get; set; }
        public Deal Deal { get; set; }
        public int WestId { get; set; }
        public int EastId { get; set; }

        /// <summary>Calls in order from the dealer; a pass is "", as BiddingHelper reads them.</summary>
        public List<string> Calls { get; } = new List<string>();

        public DateTimeOffset LastModified { get; set; } = DateTimeOffset.UtcNow;
        public Dictionary<int, string> Notes { get; } = new Dictionary<int, string>();
        public HashSet<int> Opened { get; } = new HashSet<int>();
        public List<ChatLine> Chat { get; } = new List<ChatLine>();

        public bool Seats(int playerId) => playerId == WestId || playerId == EastId;
        public int PartnerOf(int playerId) => playerId == WestId ? EastId : WestId;
        public PositionType SeatOf(int playerId) => playerId == WestId ? PositionType.West : playerId == EastId ? PositionType.East : PositionType.NotSet;
        public string NotesOf(int playerId) => Notes.GetValueOrDefault(playerId);

        public string ActualCalls => Calls.ToArray().SerializeToCallsString();
        public PositionType NextSeat => BiddingHelper.GetCallPositionByNumber(Calls.Count + 1, Deal.Dealer);

        /// <summary>Three passes after a bid, or four passes at the start.</summary>
        public bool IsFinished => Calls.Count >= 4 && Calls.Skip(Calls.Count - 3).All(BiddingHelper.IsPass);

        public bool IsTurnOf(int playerId) => !IsFinished && SeatOf(playerId) == NextSeat;
        public FinalContract Contract => BiddingHelper.GetFinalContract(ActualCalls, Deal.Dealer);

        public bool HasNewMessage(int playerId) => Chat.Any(m => m.SenderId != playerId && m.ReadOnUtc == null);

        public void RobotsPass()
        {
            while (!IsFinished && !BiddingHelper.IsPlayer(NextSeat))
                Calls.Add("");
        }

        /// <summary>Places the player's call and the robots' passes after it; the refusal, or null.</summary>
        public string Place(int playerId, string call)
        {
            if (IsFinished)
                return "the auction is over";
            if (SeatOf(playerId) != NextSeat)
                return "it is not your turn";
            if (call == null || !IsLegal(call))
                return "that call is not allowed now";
            Calls.Add(call);
            RobotsPass();
            LastModified = DateTimeOffset.UtcNow;
            return null;
        }

        /// <summary>Takes back the player's last call and the robots' passes after it; the refusal, or null.</summary>
        public string Undo(int playerId)
        {
            if (IsFinished)
                return "the auction is over";
            var last = Calls.Count - 1;
            while (last >= 0 && !BiddingHelper.IsPlayer(SeatAt(last)))
                last--;
            if (last < 0 || SeatAt(last) != SeatOf(playerId))
                return last < 0 ? "you have made no call yet" : "the last call is your partner's";
            Calls.RemoveRange(last, Calls.Count - last);
            LastModified = DateTimeOffset.UtcNow;
            return null;
        }

        PositionType SeatAt(int index) => BiddingHelper.GetCallPositionByNumber(index + 1, Deal.Dealer);

        /// <summary>
        /// A bid must be higher than the last bid; a double needs an opponents' bid as the last call
        /// other than a pass, a redouble an opponents' double.
        /// </summary>
        bool IsLegal(string call)
        {
            if (BiddingHelper.IsPass(call))
                return true;
            if (call == "X" || call == "XX")
            {
                var last = Calls.FindLastIndex(c => !BiddingHelper.IsPass(c));
                return last >= 0
                    && BiddingHelper.IsPlayer(SeatAt(last)) != BiddingHelper.IsPlayer(NextSeat)
                    && (call == "X" ? !BiddingHelper.IsActionCall(Calls[last]) : Calls[last] == "X");
            }
            var final = BiddingHelper.GetFinalSuitCallIndex(Calls.ToArray());
            return final == null || BiddingHelper.IsSourceCallHigher(call, Calls[final.Value]);
        }
    }

    public class ChatLine
    {
        public int Id { get; set; }
        public int SenderId { get; set; }
        public string Text { get; set; }
        public DateTime SentOnUtc { get; set; }
        public DateTime? ReadOnUtc { get; set; }
    }
}
