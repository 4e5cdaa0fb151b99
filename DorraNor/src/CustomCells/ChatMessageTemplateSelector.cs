/*
 * Chooses the row template for each chat list item. A MessageModel with IsIncoming set gets the
 * IncomingViewCell template, and any other MessageModel gets the OutgoingViewCell template.
 */
using DorraNor.Models;
using Xamarin.Forms;

namespace DorraNor.CustomCells
{
    public class ChatMessageTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate incomingDataTemplate;
        private readonly DataTemplate outgoingDataTemplate;

        public ChatMessageTemplateSelector()
        {
            // Both templates are built once in the constructor and then shared by every row.
            incomingDataTemplate = new DataTemplate(typeof(IncomingViewCell));
            outgoingDataTemplate = new DataTemplate(typeof(OutgoingViewCell));
        }

        protected override DataTemplate OnSelectTemplate(
            object item,
            BindableObject container)
        {
            // Any item that is not a MessageModel gets null, so no template is chosen for it.
            if (!(item is MessageModel message))
            {
                return null;
            }

            return !message.IsIncoming
                ? this.outgoingDataTemplate
                : this.incomingDataTemplate;
        }
    }
}
