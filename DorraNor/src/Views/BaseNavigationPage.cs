/*
 * Navigation pages built on this class show an empty back button title, like the content pages.
 */
using DorraNor.Interfaces;
using Xamarin.Forms;

namespace DorraNor.Views
{
    public class BaseNavigationPage : NavigationPage
    {
        public BaseNavigationPage(Page page): base(page)
        {
            NavigationPage.SetBackButtonTitle (this, string.Empty);
        }
    }
}
