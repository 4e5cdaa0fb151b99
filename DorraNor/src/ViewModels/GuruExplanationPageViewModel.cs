/*
 * Picks the explanation document and heading to show for a difficulty level passed in navigation.
 * OnNavigatedTo reads the "GuruLevel" parameter and hands it to SetupPageProperties, which sets
 * Title and File. The bound page picks up those changes through PropertyChanged.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using Belnolin.Core.Shared.Enum;

namespace DorraNor.ViewModels
{
    public class GuruExplanationPageViewModel : BindableBase, INavigationAware
    {
        #region Properties
        string file;
        public string File
        {
            get => file;
            set
            {
                // Ordinal comparison is case-sensitive, so a change in letter case alone still
                // notifies.
                if (string.Equals(file, value, StringComparison.Ordinal))
                    return;

                file = value;

                OnPropertyChanged(nameof(File));
            }
        }

        string title;
        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                    return;

                title = value;

                OnPropertyChanged(nameof(Title));
            }
        }
        #endregion

        #region  Constructors
        public GuruExplanationPageViewModel() { }
        #endregion


        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without parameters or a non-null "GuruLevel" value, Title and File stay as they
            // were.
            if (parameters != null && parameters.Count > 0 && parameters["GuruLevel"] != null)
            {
                var guruLevel = (DifficultyLevel)parameters["GuruLevel"];
                SetupPageProperties(guruLevel);
            }
        }

        void SetupPageProperties(DifficultyLevel lvl)
        {
            // Any level other than the three listed leaves Title and File unchanged.
            switch (lvl)
            {
                case DifficultyLevel.Starter:
                    Title = "Starter";
                    // The titles are fixed English text, not looked up through localization, and
                    // the file names are passed on as written.
                    File = "Guru_cc_starter_corr_uk.pdf";
                    break;
                case DifficultyLevel.Intermediate:
                    Title = "Intermediate";
                    File = "Guru72_intermediatet_cc_corr_uk.pdf";
                    break;
                case DifficultyLevel.Expert:
                    Title = "Expert";
                    File = "Guru72_expert_cc_corr_uk.pdf";
                    break;
            }
        }

      
    }
}
