/*
 * Code-behind for a subscription list page that keeps at most one subscription flagged as selected
 * whenever the list selection changes.
 */
using System.Linq;
using DorraNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscriptionPage : NoTabBarPage
    {
        public SubscriptionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the Selected flag on every subscription first, then sets it on the item at the
        /// chosen index.
        /// </summary>
        void OnSubscriptionDidSelect(object sender, SelectedItemChangedEventArgs e)
        {
            if (BindingContext is SubscriptionPageViewModel willLoadSubscriptionPageViewModel)
            {
                // Mark only one selected
                foreach (var subscription in willLoadSubscriptionPageViewModel.Subscriptions)
                {
                    subscription.Selected = false;
                }
                // An out-of-range index, such as a negative one, yields null, leaving nothing
                // selected.
                var current = willLoadSubscriptionPageViewModel.Subscriptions.ElementAtOrDefault(e.SelectedItemIndex);
                if (current != null)
                    current.Selected = true;
            }
        }
    }
}
