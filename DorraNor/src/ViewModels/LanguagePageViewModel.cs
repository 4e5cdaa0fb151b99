/*
 * Shows the supported languages and marks the one matching the current culture. When one is
 * picked, it switches the app culture, sends the ISO code to the server through _bid72Service, and
 * navigates back. OnNavigatedTo rebuilds the list every time the page is shown, so selection state
 * comes from the active culture, not from a previous visit.
 */
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using DorraNor.Resources;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class LanguagePageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IBid72Service _bid72Service;

        private ObservableCollection<Language> _languages;
        private bool _isBusy;

        public ObservableCollection<Language> Languages
        {
            get => _languages;
            set
            {
                if (Equals(_languages, value))
                {
                    return;
                }
                _languages = value;
                OnPropertyChanged();
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public ICommand ChangeLanguageCommand
        {
            get
            {
                return new Command<object>(async (parameter) =>
                {
                    IsBusy = true;

                    // Every item is cleared first so that only the tapped language remains marked.
                    foreach (var language in Languages)
                    {
                        language.Selected = false;
                    }

                    // A parameter that is not a Language, such as null, changes nothing. The page
                    // still clears IsBusy and goes back.
                    if (parameter is Language lan)
                    {
                        lan.Selected = true;
                        // The culture is switched locally before the server call, so the UI
                        // language changes even while UpdateLanguage is still running.
                        LocalizationResourceManager.Instance.SetCulture(lan.Iso);
                        await _bid72Service.UpdateLanguage(lan.Iso);
                    }

                    IsBusy = false;
                    await _navigationService.GoBackAsync();
                });
            }
        }

        public LanguagePageViewModel(INavigationService navigationService, IBid72Service bid72Service)
        {
            _navigationService = navigationService;
            _bid72Service = bid72Service;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Languages = new ObservableCollection<Language>(LocalizationResourceManager.Instance.SupportedLanguages);

            // Matching uses the two-letter code. For example, a culture of "nb-NO" gives "nb". A
            // culture with no matching entry leaves every item unselected.
            var lang = Languages.FirstOrDefault(l => l.Iso == AppResources.Culture.TwoLetterISOLanguageName);
            if (lang != null)
            {
                lang.Selected = true;
            }
        }
    }
}
