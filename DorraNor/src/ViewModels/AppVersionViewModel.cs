/*
 * Drives a modal screen shown after an app version check. Initialize reads the check response
 * passed under the "versionCheckResponse" navigation key, then sets whether dismissal is offered
 * and which message to show; both are bound properties that raise change notifications through
 * SetProperty. Dismissing marks the version as accepted in App.IsVersionCorrect and closes the
 * modal, while updating opens the platform's store page. Until Initialize runs, both properties
 * keep their defaults.
 */
using System;
using System.Windows.Input;
using Belnolin.Core.Shared.ApiResponses;
using Plugin.DeviceInfo;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class AppVersionViewModel : BindableBase, IInitialize
    {
        private readonly INavigationService _navigationService;
        private bool _dismissButtonVisible;
        private string _messageText;

        public bool DismissButtonVisible
        {
            get => _dismissButtonVisible;
            set => SetProperty(ref _dismissButtonVisible, value);
        }

        public string MessageText
        {
            get => _messageText;
            set => SetProperty(ref _messageText, value);
        }

        public AppVersionViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void Initialize(INavigationParameters parameters)
        {
            // A null value casts to null and is handled below, but a value of any other type makes
            // this cast throw an InvalidCastException.
            var versionCheckResponse = (AppVersionResponse)parameters["versionCheckResponse"];
            // Only an UpdateWarning action lets the user dismiss; a missing response or any other action
            // leaves the update as the only way forward.
            DismissButtonVisible = versionCheckResponse != null && versionCheckResponse.VersionAction == VersionAction.UpdateWarning;
            // A null response gets a generic error message with no app version in it.
            if (versionCheckResponse == null)
            {
                MessageText = "There went something wrong while checking your current app version.";
            }
            else
            {
                if (versionCheckResponse.VersionAction == VersionAction.UpdateWarning)
                {
                    MessageText = $"A new version of the app is available, though you can still use the current version ({CrossDeviceInfo.Current.AppVersion}).";
                }
                else
                {
                    // Every action other than UpdateWarning is reported as a version that can no
                    // longer be used.
                    MessageText = $"Your current version ({CrossDeviceInfo.Current.AppVersion}) of the app is not usable anymore. Please update your app.";
                }
            }
        }

        public ICommand DismissCommand => new Command(() =>
        {
            // The flag is set before the modal page is asked to close.
            App.IsVersionCorrect = true;
            _navigationService.GoBackAsync(useModalNavigation: true);
        });

        public ICommand UpdateCommand => new Command(async () =>
        {
            // Only Android gets the Play Store listing; every other platform, iOS included, is
            // sent to the App Store link.
            await Launcher.OpenAsync(new Uri(Device.RuntimePlatform == Device.Android ?
                "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID_PLACEHOLDER" :
                "https://itunes.apple.com/us/app/apple-store/idAPP_STORE_ID_PLACEHOLDER?mt=8"));
        });
    }
}
