// Stand-in for the Prism library, written for this project: the IPageDialogService the container hands out.
using System;
using System.Threading.Tasks;
using Prism.Common;
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Shows each dialog with DisplayAlert / DisplayActionSheet of the page on screen (Xamarin.Forms
    /// sends them through MessagingCenter to whoever answers for the platform). Called off the UI
    /// thread, the call is moved onto it with Device.BeginInvokeOnMainThread.
    /// </summary>
    public class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return OnMainThread(async () =>
            {
                await OnScreenPage().DisplayAlert(title, message, cancelButton);
                return true;
            });
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return OnMainThread(() => OnScreenPage().DisplayAlert(title, message, acceptButton, cancelButton));
        }

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
        {
            return OnMainThread(() => OnScreenPage().DisplayActionSheet(title, cancelButton, destroyButton, otherButtons));
        }

        static Page OnScreenPage()
        {
            return PageUtilities.GetOnScreenPage()
                ?? throw new InvalidOperationException("There is no page on screen to show the dialog.");
        }

        static Task<T> OnMainThread<T>(Func<Task<T>> show)
        {
            if (!Device.IsInvokeRequired)
            {
                return show();
            }

            var completion = new TaskCompletionSource<T>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    completion.SetResult(await show());
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            });
            return completion.Task;
        }
    }
}
