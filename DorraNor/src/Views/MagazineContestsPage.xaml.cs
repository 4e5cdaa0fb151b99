/*
 * Code-behind for a build-time-compiled XAML page derived from NoTabBarPage, with no logic of its
 * own.
 */
using DorraNor.Markup;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MagazineContestsPage : NoTabBarPage
    {
        public MagazineContestsPage()
        {
            // Builds the content declared in the paired XAML, which must happen before it is used.
            InitializeComponent();
        }
    }
}
