using System.Threading.Tasks;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using Prism.Services;

namespace DorraNor.Services
{
    /// <summary>
    /// The subscription check in front of new boards and calls. The check reads the current
    /// player's licence; the popup only asks, and the caller opens SubscriptionPage when it returns
    /// true.
    /// </summary>
    public class SubscriptionService : ISubscriptionService
    {
        private readonly IPageDialogService _dialogService;

        public SubscriptionService(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// True while the current player has subscription days left. With no player loaded there is
        /// no licence to show, so the check fails.
        /// </summary>
        public bool CheckSubscription()
        {
            return App.CurrentPlayer?.HasValidLicense ?? false;
        }

        /// <summary>
        /// Asks whether to go to the store. True means the player chose the store; every caller
        /// then navigates to SubscriptionPage itself, so this does not navigate.
        /// </summary>
        public Task<bool> ShowSubscriptionExpiredPopupAsync()
        {
            return _dialogService.DisplayAlertAsync(
                string.Empty,
                LocalizationResourceManager.Instance["ActivateSubscriptionMessage"],
                LocalizationResourceManager.Instance["GoToStore"],
                LocalizationResourceManager.Instance["Cancel"]);
        }
    }
}
