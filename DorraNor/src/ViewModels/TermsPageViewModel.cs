/*
 * Supplies the PDF file name that the terms page binds to as File; it is set on each navigation to
 * the page, and the ordinal comparison means only an actual change raises PropertyChanged.
 */
using System;
using Prism.Mvvm;
using Prism.Navigation;

namespace DorraNor.ViewModels
{
    public class TermsPageViewModel : BindableBase, INavigationAware
    {
        private string _file;
        public string File
        {
            get => _file;
            set
            {
                if (string.Equals(_file, value, StringComparison.Ordinal))
                    return;

                _file = value;
                OnPropertyChanged(nameof(File));
            }
        }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            File = "Terms-Conditions.pdf";
        }
    }
}
