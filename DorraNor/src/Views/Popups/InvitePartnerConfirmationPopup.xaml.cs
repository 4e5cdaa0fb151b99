using DorraNor.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitePartnerConfirmationPopup : PopupPage
    {
        /// <summary>
        /// Asks for the first name of a partner who is invited by e-mail. ConfirmationsHelper
        /// creates it with the view model whose Result it awaits.
        /// </summary>
        public InvitePartnerConfirmationPopup(InvitePartnerConfirmationPopupViewModel viewModel)
        {
            InitializeComponent();
            // XAML bindings are compiled against this view model type, so keep them matched.
            BindingContext = viewModel;
        }
    }
}
