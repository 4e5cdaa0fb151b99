/*
 * Serves localized strings through an indexer that reads from the current resource culture, and
 * switches that culture through a single shared instance. Setting a culture stores its ISO code in
 * preferences and raises a property change with a null name, so bindings to the indexer re-read
 * every string.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using PropertyChanged;

using DorraNor.Resources;
using DorraNor.Models;
using DorraNor.Services;

namespace DorraNor.Helpers
{
    [AddINotifyPropertyChangedInterface]
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        public string this[string text]
            =>  //Here we refer to our resource class "AppResources" that include our Resx
            AppResources.ResourceManager.GetString(text, AppResources.Culture);


        /// <summary>
        /// A new list is built on each read, so languages match by their Iso value, not by
        /// instance.
        /// </summary>
        public List<Language> SupportedLanguages => new List<Language>
        {
            new Language{Name = "English", Iso = "en"},
            new Language{Name = "Nederlands", Iso = "nl"}
        };

        public void UpdatePreferredLanguage()
        {
            var defaultLanguageIso = DependencyService.Get<IDeviceLocalisationService>().GetDeviceLanguage();
            // Applies the device language through the shared Instance rather than through this
            // object.
            Instance.SetCulture(defaultLanguageIso);
        }

        public void SetCulture(string languageIso)
        {
            // An unsupported code falls back to the first entry, so "fr" becomes "en".
            var language = this.SupportedLanguages.FirstOrDefault(l => l.Iso == languageIso) ?? this.SupportedLanguages.First();

            AppResources.Culture = new CultureInfo(language.Iso);
            Preferences.Set(IDeviceLocalisationService.PreferredLanguageKey, language.Iso);

            Invalidate();
        }

        public static LocalizationResourceManager Instance { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;
        public void Invalidate() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
    }
}
