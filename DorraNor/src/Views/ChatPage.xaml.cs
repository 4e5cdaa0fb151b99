/*
 * Scrolls the chat list to its newest message whenever a ScrollToBottomEvent is published through
 * the Prism event aggregator. The handler ignores its payload and does nothing while the list has
 * no source or no items.
 */
using System.Collections.Generic;
using System.Linq;
using DorraNor.Models;
using Prism.Events;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin_Support.Events;

namespace DorraNor.Views
{
    public partial class ChatPage : NoTabBarPage
    {
        readonly IEventAggregator _eventAggregator;

        public ChatPage(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.On<iOS>().SetUseSafeArea(true);
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<ScrollToBottomEvent>().Subscribe(HandleScrollToBottomEvent);
        }

        public void HandleScrollToBottomEvent(string payload)
        {
            if (lstChats.ItemsSource != null)
            {
                // The cast throws if any item is not a MessageModel.
                List<MessageModel> messages = lstChats.ItemsSource.Cast<MessageModel>().ToList();

                if (messages != null && messages.Count > 0)
                {
                    // The scroll is queued on the main thread so that the UI is updated there even
                    // if the event is raised on another thread.
                    Device.BeginInvokeOnMainThread(() =>
                    { lstChats.ScrollTo(messages[messages.Count - 1], ScrollToPosition.End, true); });
                }
            }
        }
    }
}
