/*
 * Shows a popup page whose compiled XAML layout takes its bound values from a supplied view model.
 */
using DorraNor.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBalanceTopicInformation : PopupPage
    {
        public CheckBalanceTopicInformation(FinishedTopicInformationPopupViewModel viewModel)
        {
            InitializeComponent();

            // Set after InitializeComponent, so the elements built from the XAML bind to this view
            // model.
            this.BindingContext = viewModel;
        }
    }
}
