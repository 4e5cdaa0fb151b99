/*
 * Code-behind for another NoTabBarPage subclass; its constructor only builds the compiled XAML
 * layout through InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GurusHelpPage : NoTabBarPage
    {
        public GurusHelpPage()
        {
            InitializeComponent();
        }


    }
}
