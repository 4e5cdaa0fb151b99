// Stand-in for the Rg.Plugins.Popup library: the INavigation extension methods the app calls
// (Navigation.PushPopupAsync / PopPopupAsync); they use the same stack as PopupNavigation.Instance.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class PopupNavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
            => PopupNavigation.Instance.PushAsync(page, animate);

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
            => PopupNavigation.Instance.PopAsync(animate);
    }
}
