/*
 * Backs the magazine contests page. Each time the page appears, it refreshes the current player,
 * shows their bid points, and loads contests grouped by eventdescription. Commands expand or
 * collapse levels and groups. BuyTopicCommand passes the chosen contest, with a buyAction flag, to
 * SelectPartnerPage. IsBusy is on while loading and also gates ToggleTopicSelectionCommand.
 */
using Belnolin.Core.Shared.Models;
using DorraNor.Interfaces;
using DorraNor.Models.BoardModel;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class MagazineContestsViewModel : BindableBase, INavigationAware, ILifeCycleAware
    {
        private readonly IMagazineContestService _magazineContestService;
        private readonly IBid72Service _bid72Service;
        private ObservableCollection<GroupMagazineContest> _levels;
        private int _bidPoints;
        private bool _isBusy;
        private readonly INavigationService _navigationService;
        private bool _anyTopicsSelected;

        public ObservableCollection<GroupMagazineContest> Levels
        {
            get => _levels;
            set
            {
                if (Equals(_levels, value))
                {
                    return;
                }

                _levels = value;
                OnPropertyChanged();
            }
        }

        public int BidPoints
        {
            get => _bidPoints;
            set
            {
                if (_bidPoints == value)
                {
                    return;
                }

                _bidPoints = value;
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
                // ToggleTopicSelectionCommand's CanExecute depends on IsBusy. Raising its name
                // makes bindings fetch a new command that evaluates the current value.
                OnPropertyChanged(nameof(ToggleTopicSelectionCommand));
                OnPropertyChanged();
            }
        }

        public bool AnyTopicsSelected
        {
            get => _anyTopicsSelected;
            set
            {
                if (_anyTopicsSelected == value)
                {
                    return;
                }

                _anyTopicsSelected = value;
                OnPropertyChanged();
            }
        }

        public MagazineContestsViewModel(IMagazineContestService magazineContestService, INavigationService navigationService, IBid72Service bid72Service)
        {
            _bid72Service = bid72Service;
            _magazineContestService = magazineContestService;
            _navigationService = navigationService;
        }

        public Command<Level> ShowHideBundlesCommand
        {
            get
            {
                return new Command<Level>((level) =>
                {
                    // The two flags are flipped independently, so they stay equal only if they
                    // start equal.
                    level.IsExpanded = !level.IsExpanded;
                    level.BundlesVisible = !level.BundlesVisible;
                });
            }
        }

        public Command<GroupMagazineContest> BundlePressedCommand
        {
            get
            {
                return new Command<GroupMagazineContest>((group) =>
                {
                    group.IsExpanded = !group.IsExpanded;
                });
            }
        }


        public Command<MagazineContest> ToggleTopicSelectionCommand
        {
            get
            {
                return new Command<MagazineContest>(topic =>
                {
                    IsBusy = true;
                }, topic => !IsBusy && (App.CurrentPlayer?.HasValidLicense ?? true));
            }
        }

        public Command<MagazineContest> BuyTopicCommand
        {
            get
            {
                return new Command<MagazineContest>(async magazineContest =>
                {
                    // A null dealsetcode is written as an empty line.
                    Console.WriteLine(magazineContest.dealsetcode ?? "");
                    NavigationParameters parameters = new NavigationParameters
                    {
                        { "buyAction", true },
                        { "SelectedMagazineModel", magazineContest }
                    };
                    await _navigationService.NavigateAsync("SelectPartnerPage", parameters);
                });
            }
        }

        private async Task LoadContests()
        {
            var contests = await _magazineContestService.GetMagazineContest();
            Console.WriteLine(contests.Count);
            // Groups keep the order in which their keys first appear. For example, contests with
            // eventdescription A, B, A produce two groups: A with two contests, then B with one.
            Levels = new ObservableCollection<GroupMagazineContest>(contests.GroupBy(x => x.eventdescription).Select(x => new GroupMagazineContest() { Key = x.Key, Value = new ObservableCollection<MagazineContest>(x.ToList()) }));
            // AnyTopicsSelected is not changed here. The notification only makes bindings re-read
            // its current value.
            RaisePropertyChanged(nameof(AnyTopicsSelected));
        }

        public async Task OnAppearing()
        {
            IsBusy = true;
            try
            {
                // The player is refreshed before contests load, so BidPoints and the license check
                // in ToggleTopicSelectionCommand reflect the latest server data. Without a player,
                // loading stops.
                App.CurrentPlayer = await _bid72Service.GetPlayerInfo();
                if (App.CurrentPlayer == null)
                {
                    return;
                }

                // BidPoints is updated only once a player is known, so a null player leaves both
                // the points and the contest list as they were.
                BidPoints = App.CurrentPlayer.BidPoints;
                await LoadContests();
            }
            finally
            {
                // Runs on the early return and on exceptions too, so the page never stays stuck
                // busy after appearing.
                IsBusy = false;
            }
        }

        public Task OnDisappearing()
        {
            // Nothing is held while the page is visible, so there is nothing to release.
            return Task.CompletedTask;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }


        public void OnNavigatedTo(INavigationParameters parameters)
        {

        }
    }
}
