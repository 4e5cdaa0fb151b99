/*
 * Popup page whose compiled XAML content binds to the view model passed to its constructor.
 */
using DorraNor.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewBoardConfirmPopup : PopupPage
    {
        public NewBoardConfirmPopup(NewBoardConfirmPopupViewModel viewModel)
        {
            InitializeComponent();
            // Set after InitializeComponent, so bindings declared in the XAML resolve against this
            // view model.
            BindingContext = viewModel;
        }
    }
}
