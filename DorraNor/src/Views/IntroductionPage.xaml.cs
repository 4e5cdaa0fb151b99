/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntroductionPage : BaseContentPage
    {
        public IntroductionPage()
        {
            // Loads the page's XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
