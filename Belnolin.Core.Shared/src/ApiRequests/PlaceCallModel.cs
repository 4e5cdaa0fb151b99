/*
 * Describes a call as three plain strings (card value, card suit and action) with no parsing or
 * checks against the CardValue or Suit enums.
 */
namespace Belnolin.Core.Shared.ApiRequests
{
    public class PlaceCallModel
    {
        public string CardValue { get; set; }
        public string CardSuit { get; set; }
        public string Action { get; set; }

        public PlaceCallModel(string cardValue, string cardSuit, string action)
        {
            CardValue = cardValue;
            CardSuit = cardSuit;
            Action = action;
        }

        /// <summary>
        /// Static factory that only forwards its three arguments to the public constructor, so it
        /// gives the same result as calling new.
        /// </summary>
        public static PlaceCallModel Create(string cardValue, string cardSuit, string action) =>
            new PlaceCallModel(cardValue, cardSuit, action);

        public PlaceCallModel()
        {
        }
    }
}
