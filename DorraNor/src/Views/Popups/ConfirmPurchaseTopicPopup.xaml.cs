/*
 * Shows a popup page built from its compiled XAML, whose bindings read from the view model given
 * to the constructor.
 */
using DorraNor.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPurchaseTopicPopup : PopupPage
    {
        public ConfirmPurchaseTopicPopup(FinishedTopicInformationPopupViewModel viewModel)
        {
            // Creates the controls declared in the XAML, so this must run before the page uses
            // them.
            InitializeComponent();

            BindingContext = viewModel;
        }
    }
}
