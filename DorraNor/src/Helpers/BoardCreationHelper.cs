using System.Threading.Tasks;
using DorraNor.ViewModels;
using DorraNor.Views;
using Rg.Plugins.Popup.Services;

namespace DorraNor.Helpers
{
    public static class BoardCreationHelper
    {
        /// <summary>
        /// Opens NewBoardConfirmPopup for new boards with partnerName. Its Create button sends the
        /// choice (a CreateBoardsDto) through MessagingCenter to the board page, which creates the
        /// boards. A guru partner is given with the count of boards the player already has open
        /// with that guru, which limits how many more can be chosen; null means not a guru.
        /// </summary>
        public static Task ShowConfirmPopup(string partnerName, bool isTopicBoard, int? partnerActiveBoardsCount = null)
        {
            var isGuruPartner = partnerActiveBoardsCount.HasValue;
            var viewModel = new NewBoardConfirmPopupViewModel(partnerName, isTopicBoard, isGuruPartner);

            if (isGuruPartner)
            {
                viewModel.SetupNumberOfBoardsVisibility(partnerActiveBoardsCount.Value);
            }

            return PopupNavigation.Instance.PushAsync(new NewBoardConfirmPopup(viewModel));
        }
    }
}
