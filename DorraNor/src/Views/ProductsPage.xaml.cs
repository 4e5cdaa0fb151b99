using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsPage : NoTabBarPage
    {
        public ProductsPage()
        {
            // Loads the XAML, where Prism's ViewModelLocator autowires ProductsPageViewModel. A
            // tapped product is bound to SelectedItem, which starts the purchase.
            InitializeComponent();
        }
    }
}
