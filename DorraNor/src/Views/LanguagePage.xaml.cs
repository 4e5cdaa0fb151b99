using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguagePage : NoTabBarPage
    {
        public LanguagePage()
        {
            // Loads the XAML, where Prism's ViewModelLocator autowires LanguagePageViewModel.
            InitializeComponent();
        }
    }
}
