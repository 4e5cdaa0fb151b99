using System.Collections.Generic;
using System.Text;
using Belnolin.Core.Shared.Enum;

namespace BridgeModel
{
    /// <summary>
    /// One player's hand, read from and written to the pipe string the boards carry in their
    /// WestHand / EastHand (HandWest / HandEast) columns.
    ///
    /// Pipe string: four suit groups separated by '|', in Suit order clubs, diamonds, hearts,
    /// spades, so the groups line up with the indexes of GetStringArray. Each group lists its ranks
    /// from high to low as A, K, Q, J, 10, 9 ... 2; a void suit is an empty group. Example:
    /// "A52|KQ10|J9843|76" holds clubs A 5 2, diamonds K Q 10, hearts J 9 8 4 3, spades 7 6.
    /// A null or empty string is an empty hand.
    /// </summary>
    public class Deck
    {
        private const int SuitCount = 4;
        private const char Separator = '|';

        /// <summary>
        /// Ranks held per suit, indexed by (int)Suit, in the order of the pipe string.
        /// </summary>
        private readonly List<CardValue>[] _cards =
        {
            new List<CardValue>(), new List<CardValue>(), new List<CardValue>(), new List<CardValue>()
        };

        private string[] _suitStrings = { "", "", "", "" };
        private string _deckString = "";
        /// <summary>
        /// False after the cards change until ComputeString has run again.
        /// </summary>
        private bool _computed = true;

        /// <summary>
        /// The hand as a pipe string, e.g. "A52|KQ10|J9843|76". Computed on read when the cards
        /// changed since the last ComputeString, so it is never stale.
        /// </summary>
        public string DeckString
        {
            get
            {
                if (!_computed)
                {
                    ComputeString();
                }

                return _deckString;
            }
        }

        /// <summary>
        /// Replaces the hand with the cards of the pipe string.
        /// </summary>
        public void FromPipeString(string pipeString)
        {
            var groups = (pipeString ?? "").Split(Separator);

            for (var suit = 0; suit < SuitCount; suit++)
            {
                _cards[suit].Clear();
                // "10" is the only rank written with two characters: its "1" stands for the ten.
                foreach (var character in suit < groups.Length ? groups[suit].Replace("10", "1") : "")
                {
                    _cards[suit].Add(FromRankCharacter(character));
                }
            }

            _computed = false;
        }

        /// <summary>
        /// Builds the per-suit display strings and DeckString from the cards. Each suit string is
        /// the ranks from high to low with no separator ("AKQ104"); a void suit gives "".
        /// </summary>
        public void ComputeString()
        {
            var suitStrings = new string[SuitCount];

            for (var suit = 0; suit < SuitCount; suit++)
            {
                var builder = new StringBuilder();
                foreach (var value in _cards[suit])
                {
                    builder.Append(ToRankString(value));
                }

                suitStrings[suit] = builder.ToString();
            }

            _suitStrings = suitStrings;
            _deckString = string.Join(Separator.ToString(), suitStrings);
            _computed = true;
        }

        /// <summary>
        /// The four suit strings at the indexes of Suit: 0 clubs, 1 diamonds, 2 hearts, 3 spades.
        /// Returns a copy; runs ComputeString first when the cards changed since its last run.
        /// </summary>
        public string[] GetStringArray()
        {
            if (!_computed)
            {
                ComputeString();
            }

            return (string[])_suitStrings.Clone();
        }

        public override string ToString() => DeckString;

        private static CardValue FromRankCharacter(char character)
        {
            switch (character)
            {
                case 'A':
                    return CardValue.Ace;
                case 'K':
                    return CardValue.King;
                case 'Q':
                    return CardValue.Queen;
                case 'J':
                    return CardValue.Jack;
                case '1':
                    return CardValue.Ten;
                default:
                    // '2' to '9' map onto Two to Nine, whose numeric values equal the digit.
                    return (CardValue)(character - '0');
            }
        }

        private static string ToRankString(CardValue value)
        {
            switch (value)
            {
                case CardValue.Ace:
                    return "A";
                case CardValue.King:
                    return "K";
                case CardValue.Queen:
                    return "Q";
                case CardValue.Jack:
                    return "J";
                default:
                    return ((int)value).ToString();
            }
        }
    }
}
