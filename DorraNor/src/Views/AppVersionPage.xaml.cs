/*
 * Code-behind for a compiled XAML page deriving from BaseContentPage; it only builds its layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DorraNor.Markup;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppVersionPage : BaseContentPage
    {
        public AppVersionPage()
        {
            // Creates the controls declared in the XAML, which stay null before this call.
            InitializeComponent();
        }
    }
}
