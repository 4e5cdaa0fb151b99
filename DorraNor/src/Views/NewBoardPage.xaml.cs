/*
 * Page built from compiled XAML that shows the main page's tab bar again each time it appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewBoardPage : BaseContentPage
    {
        public NewBoardPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The type check leaves the tab bar untouched when the application's root page is not
            // a MainPage.
            if (Application.Current.MainPage is MainPage mainPage)
            {
                mainPage.TabBarHidden = false;
            }
        }
    }
}
