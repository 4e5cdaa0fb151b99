// Stand-in for the PanCardView (CardsView) library: CarouselView, the carousel flavour of
// CardsView. Without a screen to animate on it pages exactly like CardsView; it exists so XAML can
// name a panCardView:CarouselView (BoardPage binds its CardsView properties on one).
namespace PanCardView
{
    public class CarouselView : CardsView
    {
    }
}
