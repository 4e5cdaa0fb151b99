/*
 * Code-behind for a page built from compiled XAML and derived from NoTabBarPage.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopicsPage : NoTabBarPage
    {
        public TopicsPage()
        {
            // Builds the XAML-declared controls, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
