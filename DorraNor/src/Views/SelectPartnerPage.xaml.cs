/*
 * Code-behind for a compiled-XAML page deriving from NoTabBarPage.
 */
using DorraNor.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPartnerPage : NoTabBarPage
    {
        public SelectPartnerPage()
        {
            // Builds the page's XAML-defined content; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
