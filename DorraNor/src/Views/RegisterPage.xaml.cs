using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : BaseContentPage
    {
        public RegisterPage()
        {
            // Loads the XAML, where Prism's ViewModelLocator autowires RegisterPageViewModel.
            InitializeComponent();
        }
    }
}
