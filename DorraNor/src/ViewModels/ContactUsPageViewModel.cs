/*
 * Exposes the backend URL taken from the configuration and a command that opens a given URL string
 * through the platform launcher.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Xamarin_Support.Interfaces;

namespace DorraNor.ViewModels
{

    public class ContactUsPageViewModel : BindableBase
    {
        private DelegateCommand<string> urlCommand;
        private string backendUrl;

        public ContactUsPageViewModel(IConfiguration configuration)
        {
            UrlCommand = new DelegateCommand<string>(GoUrl);
            BackendUrl = configuration.BackendUrl;
        }

        /// <summary>
        /// The command parameter must be an absolute URI string, because new Uri rejects a relative
        /// one and throws.
        /// </summary>
        private async void GoUrl(string url)
        {
            await Xamarin.Essentials.Launcher.OpenAsync(new Uri(url));
        }

        public DelegateCommand<string> UrlCommand
        {
            get => urlCommand;
            set
            {
                if (Equals(urlCommand, value)) return;
                urlCommand = value;
                RaisePropertyChanged(nameof(UrlCommand));
            }
        }

        public string BackendUrl
        {
            get => backendUrl;
            set
            {
                if (string.Equals(backendUrl, value, StringComparison.Ordinal)) return;
                backendUrl = value;
                RaisePropertyChanged(nameof(BackendUrl));
            }
        }
    }
}
