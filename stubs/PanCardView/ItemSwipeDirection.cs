// Stand-in for the PanCardView (CardsView) library: the direction a card is swiped in. Swiping
// left brings the next card, swiping right the previous one.
namespace PanCardView.Enums
{
    public enum ItemSwipeDirection
    {
        Left,
        Right
    }
}
