/*
 * Settings page that shows the tab bar of the app's MainPage each time it appears and hides it
 * when a list item is tapped; both steps act only when the current main page is a MainPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DorraNor.Markup;


namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BaseContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Set Visibility of Tab bar
            if (Xamarin.Forms.Application.Current.MainPage is MainPage mainPage)
            {
                mainPage.TabBarHidden = false;
            }
        }

        void OnSettingItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Set Visibility of Tab bar
            if (Xamarin.Forms.Application.Current.MainPage is MainPage mainPage)
            {
                // OnAppearing shows the tab bar again when this page next appears.
                mainPage.TabBarHidden = true;
            }
        }
    }
}
