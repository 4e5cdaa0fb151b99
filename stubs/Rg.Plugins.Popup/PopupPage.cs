// Stand-in for the Rg.Plugins.Popup library: PopupPage, the page the app's popups derive from.
// It is an ordinary ContentPage; PopupNavigation keeps it on a stack above the page stack.
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        /// <summary>When true, a click on the background outside the popup's content closes it.</summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>Raised when the background around the popup is clicked.</summary>
        public event EventHandler BackgroundClicked;

        /// <summary>
        /// Host hook: the background around this popup was clicked. Raises BackgroundClicked and,
        /// when CloseWhenBackgroundIsClicked is true, removes this popup from the popup stack.
        /// Returns true when the popup was closed.
        /// </summary>
        public async Task<bool> SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (!CloseWhenBackgroundIsClicked)
                return false;
            return await PopupNavigation.Stack.RemoveAsync(this);
        }
    }
}
