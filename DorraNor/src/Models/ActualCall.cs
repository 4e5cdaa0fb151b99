/*
 * Holds one call string with the seat id and explanation behind it, and derives every flag, level
 * and suit from that string on each read. Flags compare the call case-insensitively and return
 * false when it is null or empty.
 */
using System;
using DorraNor.Enums;

namespace DorraNor.Models
{
    public class ActualCall
    {
        public int PositionId { get; set; }
        public string Call { get; set; }
        public string Explanation { get; set; }
        public DateTime CreationDate { get; set; }

        public bool IsCompetitiveCall
        {
            // True only for North and South; any other value counts as non-competitive.
            get { return PositionId == (int)PositionType.North || PositionId == (int)PositionType.South; }
        }

        public bool IsNoTrumpCall
        {
            // Compares everything after the first character, so "3NT" or "3nt" is true and a
            // one-character call gives "" and is false.
            get { return !string.IsNullOrEmpty(Call) && Call.Substring(1).ToLower() == "nt"; }
        }

        public bool IsSuitCall
        {
            // Any non-empty call other than pass, x or xx counts, so no-trump calls like "1NT" are
            // true here too.
            get { return !string.IsNullOrEmpty(Call) && Call.ToLower() != "pass" && Call.ToLower() != "x" && Call.ToLower() != "xx"; }
        }

        public bool IsDoubletOrRedoubletCall
        {
            get { return !string.IsNullOrEmpty(Call) && (Call.ToLower() == "x" || Call.ToLower() == "xx"); }
        }

        public bool IsDoubletCall
        {
            get { return !string.IsNullOrEmpty(Call) && Call.ToLower() == "x"; }
        }

        public bool IsRedoubletCall
        {
            get { return !string.IsNullOrEmpty(Call) && Call.ToLower() == "xx"; }
        }

        public bool IsPassCall
        {
            get { return !string.IsNullOrEmpty(Call) && Call.ToLower() == "pass"; }
        }

        public int Level
        {
            get
            {
                int number;
                // A non-digit first character leaves number at 0, so "pass" gives Level 0; Call
                // must be non-empty.
                Int32.TryParse(Call.Substring(0, 1), out number);
                return number;
            }
        }

        public string Suit
        {
            // Returns the text after the first character unchanged in case, e.g. "4S" gives "S".
            get { return Call.Substring(1); }
        }
    }
}
