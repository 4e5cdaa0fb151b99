/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailboxPage : NoTabBarPage
    {
        public MailboxPage()
        {
            // Builds the controls declared in this page's XAML markup.
            InitializeComponent();
        }
	}
}
