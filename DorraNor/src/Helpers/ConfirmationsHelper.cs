using System.Linq;
using System.Threading.Tasks;
using DorraNor.ViewModels;
using DorraNor.Views.Popups;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace DorraNor.Helpers
{
    /// <summary>
    /// Questions put to the player in a popup whose answer the caller awaits.
    /// </summary>
    public static class ConfirmationsHelper
    {
        /// <summary>
        /// Asks for the first name of the partner invited at partnerEmail. Returns the name typed
        /// when the player confirms, or null when the popup is cancelled or closed by a tap on the
        /// background. The popup is closed in every case.
        /// </summary>
        public static async Task<string> ConfirmPartnerInvitationAsync(string partnerEmail)
        {
            var viewModel = new InvitePartnerConfirmationPopupViewModel();
            viewModel.SetPartnerEmail(partnerEmail);
            var popup = new InvitePartnerConfirmationPopup(viewModel);

            // A popup that leaves the stack unanswered (background tap) counts as cancelled.
            void OnPopped(object sender, PopupPage page)
            {
                if (page == popup)
                {
                    viewModel.Cancel();
                }
            }

            PopupNavigation.Instance.Popped += OnPopped;
            try
            {
                await PopupNavigation.Instance.PushAsync(popup);

                var firstName = await viewModel.Result;

                if (PopupNavigation.Instance.PopupStack.LastOrDefault() == popup)
                {
                    await PopupNavigation.Instance.PopAsync();
                }

                return firstName;
            }
            finally
            {
                PopupNavigation.Instance.Popped -= OnPopped;
            }
        }
    }
}
