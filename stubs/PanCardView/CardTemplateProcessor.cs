// Stand-in for the PanCardView (CardsView) library: the processor that turns an item into the card
// view CardsView shows.
using Xamarin.Forms;

namespace PanCardView.Processors
{
    public static class CardTemplateProcessor
    {
        /// <summary>
        /// Builds the card for an item from the template (a DataTemplateSelector picks one per item)
        /// with the item as its BindingContext. Without a template, an item that is itself a View
        /// is the card; any other item has none.
        /// </summary>
        public static View CreateCard(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, container);

            if (template == null)
                return item as View;

            var content = template.CreateContent();
            var view = content as View ?? (content as ViewCell)?.View;
            if (view != null)
                view.BindingContext = item;
            return view;
        }
    }
}
