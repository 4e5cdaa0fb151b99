/*
 * Code-behind for a NoTabBarPage subclass whose constructor loads its compiled XAML layout through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuruExplanationPage : NoTabBarPage
    {
        public GuruExplanationPage()
        {
            InitializeComponent();
        }
    }
}
