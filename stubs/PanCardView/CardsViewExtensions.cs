// Stand-in for the PanCardView (CardsView) library: the namespace of its CardsView extensions,
// which the app's usings name; the app calls none of them.
namespace PanCardView.Extensions
{
    public static class CardsViewExtensions
    {
    }
}
