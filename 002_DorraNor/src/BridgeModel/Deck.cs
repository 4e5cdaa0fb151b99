using System;
using System.Collections.Generic;
using System.Linq;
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
    /// When reading, one trailing '|' is allowed (the call strings end every item with one), "T"
    /// is read as 10, letters may be lower case and spaces are ignored. A null or empty string is
    /// an empty hand.
    /// </summary>
    public class Deck
    {
        private const int SuitCount = 4;
        private const char Separator = '|';

        /// <summary>
        /// Ranks held per suit, indexed by (int)Suit. Kept sorted from high to low.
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
        /// Replaces the hand with the cards of the pipe string. Throws FormatException for a string
        /// without exactly four groups, an unknown rank character or a card listed twice; the hand
        /// is left unchanged in that case.
        /// </summary>
        public void FromPipeString(string pipeString)
        {
            var parsed = Parse(pipeString);

            for (var suit = 0; suit < SuitCount; suit++)
            {
                _cards[suit].Clear();
                _cards[suit].AddRange(parsed[suit].OrderByDescending(value => value));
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

        private static List<CardValue>[] Parse(string pipeString)
        {
            var result = new[]
            {
                new List<CardValue>(), new List<CardValue>(), new List<CardValue>(), new List<CardValue>()
            };

            if (string.IsNullOrWhiteSpace(pipeString))
            {
                return result;
            }

            var groups = pipeString.Split(Separator);

            // "A52|KQ10|J9843|76|" has the same trailing '|' as the call strings.
            if (groups.Length == SuitCount + 1 && string.IsNullOrWhiteSpace(groups[SuitCount]))
            {
                groups = groups.Take(SuitCount).ToArray();
            }

            if (groups.Length != SuitCount)
            {
                throw new FormatException($"A hand needs {SuitCount} suit groups separated by '{Separator}': \"{pipeString}\"");
            }

            for (var suit = 0; suit < SuitCount; suit++)
            {
                var group = groups[suit];
                var index = 0;
                while (index < group.Length)
                {
                    var character = char.ToUpperInvariant(group[index]);
                    index++;

                    if (char.IsWhiteSpace(character))
                    {
                        continue;
                    }

                    CardValue value;
                    if (character == '1')
                    {
                        // "10" is the only rank written with two characters.
                        if (index >= group.Length || group[index] != '0')
                        {
                            throw new FormatException($"Invalid rank \"1\" in {(Suit)suit} of hand \"{pipeString}\"");
                        }

                        index++;
                        value = CardValue.Ten;
                    }
                    else
                    {
                        value = FromRankCharacter(character, pipeString, (Suit)suit);
                    }

                    if (result[suit].Contains(value))
                    {
                        throw new FormatException($"{ToRankString(value)} of {(Suit)suit} appears twice in hand \"{pipeString}\"");
                    }

                    result[suit].Add(value);
                }
            }

            return result;
        }

        private static CardValue FromRankCharacter(char character, string pipeString, Suit suit)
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
                case 'T':
                    return CardValue.Ten;
                default:
                    // '2' to '9' map onto Two to Nine, whose numeric values equal the digit.
                    if (character >= '2' && character <= '9')
                    {
                        return (CardValue)(character - '0');
                    }

                    throw new FormatException($"Invalid rank \"{character}\" in {suit} of hand \"{pipeString}\"");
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
