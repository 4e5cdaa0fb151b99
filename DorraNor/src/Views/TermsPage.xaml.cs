/*
 * Code-behind for a page built from compiled XAML and derived from NoTabBarPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsPage : NoTabBarPage
    {
        public TermsPage()
        {
            // Creates the controls declared in this page's XAML.
            InitializeComponent();
        }
    }
}
