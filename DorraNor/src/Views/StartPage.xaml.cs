/*
 * Code-behind for a compiled XAML start page that builds its markup and hides the navigation bar.
 */
using DorraNor.Converters;
using DorraNor.Helpers;
using DorraNor.Markup;
using DorraNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : BaseContentPage
    {
        public StartPage()
        {
            InitializeComponent();
            // This attached property only takes effect when the page is hosted inside a
            // NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
