// Stand-in for the PanCardView (CardsView) library: swiping a CardsView, which a host without a
// touch screen calls to page through the cards.
using PanCardView.Enums;

namespace PanCardView.Extensions
{
    public static class CardsViewExtensions
    {
        /// <summary>
        /// Swipes the cards: Left moves to the next card, Right to the previous one, wrapping at
        /// either end. Returns the new SelectedIndex, or -1 when there are no cards.
        /// </summary>
        public static int Swipe(this CardsView view, ItemSwipeDirection direction)
        {
            var count = view.Items().Count;
            if (count == 0)
                return -1;

            var current = view.SelectedIndex;
            if (current < 0 || current >= count)
                current = direction == ItemSwipeDirection.Left ? -1 : count;

            view.SelectedIndex = direction == ItemSwipeDirection.Left
                ? (current + 1) % count
                : (current - 1 + count) % count;
            return view.SelectedIndex;
        }
    }
}
