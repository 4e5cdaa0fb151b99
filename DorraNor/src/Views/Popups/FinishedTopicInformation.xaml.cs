/*
 * Shows a popup page whose XAML bindings draw their data from the view model passed to its
 * constructor.
 */
using DorraNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinishedTopicInformation : Rg.Plugins.Popup.Pages.PopupPage
    {
        public FinishedTopicInformation(FinishedTopicInformationPopupViewModel viewModel)
        {
            InitializeComponent();
            // The caller supplies the view model, so whoever opens this popup decides what data it
            // displays.
            BindingContext = viewModel;
        }
    }
}
