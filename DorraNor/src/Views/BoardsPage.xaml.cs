/*
 * Shows the boards screen and toggles the main page's tab bar, showing it whenever this page
 * appears and hiding it when a board item is tapped; both steps act only when the app's main page
 * is a MainPage.
 */
using DorraNor.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardsPage : BaseContentPage
    {
        public BoardsPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Application.Current.MainPage is MainPage mainPage)
            {
                mainPage.TabBarHidden = false;
            }
        }

        private void OnBoardItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Application.Current.MainPage is MainPage mainPage)
            {
                // Stays hidden until this page's OnAppearing runs again and resets it.
                mainPage.TabBarHidden = true;
            }
        }
    }
}
