/*
 * Code-behind for a XAML page derived from NoTabBarPage; its constructor does nothing but build
 * the XAML-declared content.
 */
using DorraNor.Converters;
using DorraNor.CustomCells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnershipsPage : NoTabBarPage
    {
        public PartnershipsPage()
        {
            // Creates the elements declared in the page's XAML, which the XamlCompilation
            // attribute has compiled at build time.
            InitializeComponent();
        }
    }
}
