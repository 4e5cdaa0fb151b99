/*
 * Lets the user pick a club from the list supplied by the clubs service, with a name filter.
 * OnNavigatedTo loads the full list into _clubs, marks the current player's club as selected and
 * shows all of them in Clubs. SearchCommand always filters from _clubs into a new Clubs
 * collection, so each search starts from the full list. Picking a club goes back modally with it
 * under the "club" key, while GoBackCommand goes back without parameters.
 */
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class ClubSelectionPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IClubsService _clubsService;

        /// <summary>
        /// Full list from the service; Clubs holds only the current filtered view of it.
        /// </summary>
        private List<Club> _clubs = new List<Club>();

        private ObservableCollection<Club> clubs;
        public ObservableCollection<Club> Clubs
        {
            get => clubs;
            set
            {
                if (Equals(clubs, value)) return;
                clubs = value;
                RaisePropertyChanged(nameof(Clubs));
            }
        }

        private string searchedValue;
        public string SearchedValue
        {
            get => searchedValue;
            set
            {
                if (string.Equals(searchedValue, value, StringComparison.Ordinal)) return;
                searchedValue = value;
                // SearchCommand's getter builds a new Command on each read, so this notification
                // makes bindings fetch a fresh instance.
                RaisePropertyChanged(nameof(SearchCommand));
                RaisePropertyChanged(nameof(SearchedValue));
            }
        }

        public ICommand SearchCommand =>
            new Command(() =>
            {
                // Case-insensitive substring match by lowercasing both sides: "osl" matches "Oslo
                // BK". An empty search matches every club with a name, and clubs with a null Name
                // never match. SearchedValue must not be null; the constructor sets it to "".
                var searchRequest = SearchedValue.ToLower();
                var results = _clubs.Where(c => c.Name?.ToLower().Contains(searchRequest) ?? false).ToList();
                Clubs = new ObservableCollection<Club>(results);
            });

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value) return;
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// A parameter that is not a Club is ignored and the page stays open.
        /// </summary>
        public ICommand SelectClubCommand => new Command<object>(async (args) =>
        {
            var club = args as Club;

            if (club != null)
            {
                INavigationParameters navigationParams = new NavigationParameters
                {
                    { "club", club }
                };
                await _navigationService.GoBackAsync(navigationParams, useModalNavigation: true);
            }
        });

        public ICommand GoBackCommand => new Command(async () =>
        {
            await _navigationService.GoBackAsync(null, true);
        });

        public ClubSelectionPageViewModel(INavigationService navigationService, IClubsService clubsService)
        {
            _navigationService = navigationService;
            _clubsService = clubsService;

            Clubs = new ObservableCollection<Club>();
            SearchedValue = "";
        }

        public void OnNavigatedFrom(Prism.Navigation.INavigationParameters parameters)
        {
            
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            IsBusy = true;
            _clubs = await _clubsService.GetClubs();

            // Pre-marks the player's current club; when there is no player or club id, nothing is
            // marked.
            if (App.CurrentPlayer?.ClubId != null)
            {
                var club = _clubs.FirstOrDefault(c => c.Id == App.CurrentPlayer.ClubId);

                if (club != null)
                    club.Selected = true;
            }

            // Shows the whole list regardless of any search text already entered.
            Clubs = new ObservableCollection<Club>(_clubs);
            IsBusy = false;
        }
    }
}
