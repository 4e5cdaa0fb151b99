/*
 * Immutable data for placing one call on a board, set only through the constructor.
 */
using System;

namespace DorraNor.DTOs
{
    public class PlaceCallDto
    {
        /// <summary>
        /// Arguments are stored as given, with no null or range checks.
        /// </summary>
        public PlaceCallDto(int compactBoardId, string cardValue, string cardSuit, string action)
        {
            CompactBoardId = compactBoardId;
            CardValue = cardValue;
            CardSuit = cardSuit;
            Action = action;
        }

        public int CompactBoardId { get; }
        public string CardValue { get; }
        public string CardSuit { get; }
        public string Action { get; }
    }
}
