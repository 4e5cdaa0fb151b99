/*
 * Checks the app version when the main page's view model is created. Unless a static flag already
 * marks the version correct, it refreshes the version data and fetches a verdict. Then, on the UI
 * thread, it either opens a version page with the response or sets the flag so later checks are
 * skipped.
 */
using System;
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiResponses;
using DorraNor.Interfaces;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class MainPageViewModel : BindableBase
    {
        public MainPageViewModel(IVersionService versionService, INavigationService navigationService)
        {
            // Runs in the background, so the constructor returns before the check completes.
            Task.Run(async () =>
            {
                if (App.IsVersionCorrect) return;

                await versionService.UpdateVersionAsync();

                var versionCheckResponse = await versionService.CheckVersion();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // A null response leads to the version page, as any non-Ok action does.
                    if (versionCheckResponse == null || versionCheckResponse.VersionAction != VersionAction.Ok)
                    {
                        var navigationParameters = new NavigationParameters
                        {
                            { "versionCheckResponse", versionCheckResponse }
                        };

                        await navigationService.NavigateAsync("BaseNavigationPage/AppVersionPage", navigationParameters, true, true);
                    }
                    else
                    {
                        App.IsVersionCorrect = true;
                    }
                });
            });
        }
    }
}
