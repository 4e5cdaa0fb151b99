// Stand-in for the Prism library, written for this project: IPageDialogService.
using System.Threading.Tasks;

namespace Prism.Services
{
    /// <summary>Alerts and action sheets shown by the page on screen.</summary>
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        /// <summary>True when the accept button was chosen.</summary>
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        /// <summary>The text of the button chosen.</summary>
        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }
}
