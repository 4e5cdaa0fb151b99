/*
 * Reads a bidding sequence stored as one '|'-separated string, in which an empty entry is a pass.
 * From it, the code derives the highest North–South bid, the final contract, its doubling and its
 * declarer. Calls are numbered from one and mapped to seats by stepping on from the dealer. Every
 * comparison goes through ParseCardValue, ParseSuitCharacter and the suit order in Bid72Constants.
 * GetFinalContract chains GetFinalSuitCallIndex, GetDeclarer and GetFinalCallDoublingAction, then
 * passes the pieces to the FinalContract factories.
 */
using System;
using System.Linq;
using Belnolin.Core.Shared.Enum;
using Belnolin.Core.Shared.Enums;
using Belnolin.Core.Shared.Extensions;
using Belnolin.Core.Shared.Models;

namespace Belnolin.Core.Shared.Helpers
{
    public static class BiddingHelper
    {
        /// <summary>
        /// Returns the highest suit call made from a seat other than East or West, or null when the
        /// string is blank or has no such call. A later call replaces the kept one unless the kept
        /// one is strictly higher, so an equal call also replaces it. The empty entry left after a
        /// trailing '|' counts as a pass and is skipped.
        /// </summary>
        public static string GetHighestNorthSouthBid(string serializedCallsString, PositionType dealer)
        {
            if (string.IsNullOrWhiteSpace(serializedCallsString)) return null;
            var calls = serializedCallsString.Split('|');


            string bid = null;
            for (int i = 0; i < calls.Length; i++)
            {
                if (!IsActionCall(calls[i]))
                {
                    PositionType position = GetCallPositionByNumber(i + 1, dealer);
                    if (position != PositionType.East && position != PositionType.West)
                    {
                        string nextBid = calls[i];
                        if (bid == null) bid = nextBid;
                        else
                        {
                            if (IsSourceCallHigher(bid, nextBid) == false)
                                bid = nextBid;
                        }
                    }
                }
            }

            return bid;
        }

        /// <summary>
        /// Compares level first, then suit. Example: "2C" against "1NT" has levels 2 and 1, so
        /// true. "1S" against "1NT" ties on level, and S at index 4 is below NT at index 5, so
        /// false. An unparsable level counts as 0, and an unknown suit counts as -1.
        /// </summary>
        public static bool IsSourceCallHigher(string sourceCall, string targetCall)
        {
            var targetCallValue = ParseCardValue(targetCall);
            var targetCallSuit = ParseSuitCharacter(targetCall);
            var sourceCallValue = ParseCardValue(sourceCall);
            var sourceCallSuit = ParseSuitCharacter(sourceCall);

            var valuesComparation = CompareValue(sourceCallValue, targetCallValue);
            var suitComparation = CompareSuits(sourceCallSuit, targetCallSuit);
            switch (valuesComparation)
            {
                case CompareResult.Higher:
                    return true;
                case CompareResult.Less:
                    return false;
                case CompareResult.Equal:
                    return suitComparation == CompareResult.Higher;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same as IsSourceCallHigher, except that a full tie returns true: "3H" against "3H" is
        /// true here and false there.
        /// </summary>
        public static bool IsSourceCallHigherOrEqual(string sourceCall, string targetCall)
        {
            var targetCallValue = ParseCardValue(targetCall);
            var targetCallSuit = ParseSuitCharacter(targetCall);
            var sourceCallValue = ParseCardValue(sourceCall);
            var sourceCallSuit = ParseSuitCharacter(sourceCall);

            var valuesComparation = CompareValue(sourceCallValue, targetCallValue);
            var suitComparation = CompareSuits(sourceCallSuit, targetCallSuit);

            switch (valuesComparation)
            {
                case CompareResult.Higher:
                    return true;
                case CompareResult.Less:
                    return false;
                case CompareResult.Equal:
                    return suitComparation == CompareResult.Higher || suitComparation == CompareResult.Equal;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Blank input gives an empty contract, and a sequence with no suit call gives the pass
        /// contract. Otherwise the last suit call sets the contract, and GetDeclarer finds its
        /// declarer. Any X or XX from that call onward is appended to the contract. If no declarer
        /// is found, the result is empty. A trailing '|' becomes a final empty entry, read as a
        /// pass.
        /// </summary>
        public static FinalContract GetFinalContract(string serializedActualCalls, PositionType dealer)
        {
            if (string.IsNullOrWhiteSpace(serializedActualCalls))
            {
                return FinalContract.CreateEmpty();
            }

            var calls = serializedActualCalls.Split('|');
            var finalCallIndex = GetFinalSuitCallIndex(calls);
            if (finalCallIndex == null)
            {
                return FinalContract.CreatePassContract();
            }

            var finalCall = calls[finalCallIndex.Value];
            var finalCallMadeByPlayer = IsPlayer(GetCallPositionByNumber(finalCallIndex.Value + 1, dealer));
            var declarer = GetDeclarer(calls, dealer, finalCallIndex.Value, finalCallMadeByPlayer);
            if (declarer == null)
            {
                return FinalContract.CreateEmpty();
            }

            var doublingAction = GetFinalCallDoublingAction(finalCallIndex.Value, calls);
            if (!string.IsNullOrWhiteSpace(doublingAction))
            {
                return FinalContract.CreateWithDoublingAction(declarer.Value, finalCall, doublingAction);
            }
            else
            {
                return FinalContract.Create(declarer.Value, finalCall);
            }
        }

        /// <summary>
        /// Scans from the final suit call to the end of the array. Redouble is tested first because
        /// IsDouble also matches "XX". Example: ["1H", "X", "", "XX", ""] with index 0 gives "XX".
        /// </summary>
        public static string GetFinalCallDoublingAction(int finalCallIndex, string[] calls)
        {
            int lastCallsCount = calls.Length - finalCallIndex;
            string[] lastCalls = new string[lastCallsCount];
            Array.Copy(calls, finalCallIndex, lastCalls, 0, lastCallsCount);

            if (lastCalls.Any(IsReDouble)) return Bid72Constants.Bidding.ReDouble;

            if (lastCalls.Any(IsDouble)) return Bid72Constants.Bidding.Double;

            return null;
        }

        /// <summary>
        /// Returns "Pass" both for a null or empty array and for one holding only passes and
        /// doubles.
        /// </summary>
        public static string GetFinalSuitCall(string[] callsCollection)
        {
            if (callsCollection == null || !callsCollection.Any()) return Bid72Constants.Bidding.PassStringRepresenation;
            var finalCallIndex = GetFinalSuitCallIndex(callsCollection);
            if (finalCallIndex == null) return Bid72Constants.Bidding.PassStringRepresenation;

            return callsCollection[finalCallIndex.Value];
        }

        /// <summary>
        /// Scans backward, so the first non-action call found is the last suit call.
        /// </summary>
        public static int? GetFinalSuitCallIndex(string[] callsCollection)
        {
            if (callsCollection == null || !callsCollection.Any())
            {
                return null;
            }

            for (int i = callsCollection.Length - 1; i >= 0; i--)
            {
                if (!IsActionCall(callsCollection[i]))
                {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// Anything other than an empty string, X or XX counts as a suit call. The call must not be
        /// null, because IsDouble calls Contains on it.
        /// </summary>
        public static bool IsActionCall(string call)
        {
            return IsPass(call) || IsDouble(call) || IsReDouble(call);
        }

        public static bool IsPass(string call)
        {
            return call == string.Empty;
        }

        public static bool IsDouble(string call)
        {
            return call.Contains(Bid72Constants.Bidding.Double);
        }

        public static bool IsNoTrump(string call) => call.Contains(Bid72Constants.Bidding.NoTrump);

        public static bool IsReDouble(string call)
        {
            return call.Contains(Bid72Constants.Bidding.ReDouble);
        }

        /// <summary>
        /// The seat is the dealer's enum value plus callNumber minus 1, taken modulo 4. A remainder
        /// of 0 maps to South, and any other remainder is cast back to PositionType. Call numbers
        /// four apart, such as 1 and 5, give the same seat.
        /// </summary>
        public static PositionType GetCallPositionByNumber(int callNumber, PositionType dealer)
        {
            var position = ((int)dealer + callNumber - 1) % 4;
            if (position == 0) return PositionType.South;
            return (PositionType)position;
        }

        /// <summary>
        /// Returns null for input that is blank or shorter than two characters, and "NT" for any
        /// call containing NT. Otherwise it returns the second character, so both "4H" and "4HX"
        /// give "H".
        /// </summary>
        public static string ParseSuitCharacter(string call)
        {
            if (string.IsNullOrWhiteSpace(call) || call.Length < 2)
            {
                return null;
            }

            if (IsNoTrump(call))
            {
                return Bid72Constants.Bidding.NoTrump;
            }

            return call[1].ToString();
        }

        public static string ParseCardValue(string call)
        {
            if (string.IsNullOrWhiteSpace(call))
            {
                return null;
            }

            return call[0].ToString();
        }

        public static bool IsPlayer(PositionType position)
        {
            return position == PositionType.West || position == PositionType.East;
        }

        public static CompareResult CompareNumberValues(int sourceValue, int valueToCompare)
        {
            if (sourceValue > valueToCompare)
            {
                return CompareResult.Higher;
            }

            if (sourceValue == valueToCompare)
            {
                return CompareResult.Equal;
            }

            return CompareResult.Less;
        }

        /// <summary>
        /// TryParse leaves 0 when it fails, so a null or non-digit value compares as level 0.
        /// </summary>
        public static CompareResult CompareValue(string sourceValue, string targetValue)
        {
            Int32.TryParse(sourceValue, out int sourceCardValue);
            Int32.TryParse(targetValue, out int targetCardValue);
            return CompareNumberValues(sourceCardValue, targetCardValue);
        }

        /// <summary>
        /// Suits rank by index, from C at 1 to NT at 5. A suit not in the array, including null,
        /// gets -1 and ranks below all of them.
        /// </summary>
        public static CompareResult CompareSuits(string sourceSuit, string targetSuit)
        {
            var sourceCardSuitNumber = Array.IndexOf(Bid72Constants.CardSuitsFromLowToHighest, sourceSuit);
            var targetCardSuitNumber = Array.IndexOf(Bid72Constants.CardSuitsFromLowToHighest, targetSuit);
            return CompareNumberValues(sourceCardSuitNumber, targetCardSuitNumber);
        }

        /// <summary>
        /// Walks the calls up to and including finalSuitCallIndex. It returns the seat of the first
        /// suit call made by the same pair (East–West or not) that names the same suit string as
        /// the final call. It returns null for null or empty calls, an out-of-range index, or no
        /// match.
        /// </summary>
        public static PositionType? GetDeclarer(string[] calls, PositionType dealer, int finalSuitCallIndex, bool finalCallMadeByPlayer)
        {
            if (calls == null || !calls.Any() || finalSuitCallIndex >= calls.Length) return null;

            var finalCallSuitCharacter = ParseSuitCharacter(calls[finalSuitCallIndex]);

            for (int i = 0; i <= finalSuitCallIndex; i++)
            {
                var call = calls[i];
                var callMadeByPlayer = IsPlayer(GetCallPositionByNumber(i + 1, dealer));
                if (!IsActionCall(call) && callMadeByPlayer == finalCallMadeByPlayer)
                {
                    var callSuitCharacter = ParseSuitCharacter(call);
                    if (finalCallSuitCharacter == callSuitCharacter)
                    {
                        return GetCallPositionByNumber(i + 1, dealer);
                    }
                }
            }

            return null;
        }
    }
}
