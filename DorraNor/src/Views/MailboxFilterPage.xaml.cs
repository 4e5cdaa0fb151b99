using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MailboxFilterPage : ContentPage
    {
        public MailboxFilterPage()
        {
            // Loads the compiled XAML; Prism attaches MailboxFilterPageViewModel, so none is set
            // here.
            InitializeComponent();
        }
    }
}
