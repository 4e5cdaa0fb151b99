/*
 * Backs a modal page where the user chooses how finished boards are filtered and sorted, and
 * whether hidden boards and a date range count. The constructor fills the fixed filter and sorting
 * lists and wires four commands. OnNavigatedTo then replaces those defaults with the values of an
 * incoming BoardsFilter. Apply packs the current selections into a new BoardsFilter and returns it
 * through a modal GoBackAsync, while Cancel goes back without one. Filters and Sorting must be
 * filled before OnNavigatedTo runs, since it looks the selections up in them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraNor.Enums;
using DorraNor.Helpers;
using DorraNor.Models.BoardModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class FinishedBoardsFilterPageViewModel : BindableBase, INavigationAware
    {
        readonly INavigationService _navigationService;

        bool _isBusy;
        List<BoardFilter> _filters;
        BoardFilter _selectedFilter;
        List<BoardsSorting> _sortings;
        BoardsSorting _selectedSorting;
        bool _includeDates;
        bool _includeHidden;
        Command _switchIncludeDatesCommand;
        Command _switchIncludeHiddenCommand;
        Command _applyCommand;
        Command _cancelCommand;

        /// <summary>
        /// The default range is the last 14 days up to now, taken when the view model is created.
        /// For example, if it is created at 15:00, FromDate is 14 days earlier at 15:00. These
        /// values are kept while IncludeDates is off, so switching dates on shows them.
        /// </summary>
        DateTime _fromDate = DateTime.Now.AddDays(-14);
        DateTime _toDate = DateTime.Now;
        /// <summary>
        /// Outer bounds exposed for date selection; the maximum is today at midnight, fixed when
        /// the view model is created.
        /// </summary>
        DateTime _abosluteMinimumDate = new DateTime(2018, 1, 1);
        DateTime _absoluteMaximumDate = DateTime.Today;

        public FinishedBoardsFilterPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // Fills the lists and default selections so that OnNavigatedTo can pick matching
            // entries from them.
            AddFilters();

            SwitchIncludeDatesCommand = new Command((_) => SwitchIncludeDates());
            SwitchIncludeHiddenCommand = new Command((_) => SwitchIncludeHidden());
            // Apply and Cancel run as async lambdas, so Execute returns before the navigation
            // finishes.
            ApplyCommand = new Command(async (_) => await Apply());
            CancelCommand = new Command(async (_) => await Cancel());
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Set only by AddFilters. OnNavigatedTo needs an entry for every filter type it may
        /// receive.
        /// </summary>
        public List<BoardFilter> Filters
        {
            get => _filters;
            private set
            {
                // List<T> does not override Equals, so this compares references; a new list
                // holding the same items still notifies.
                if (Equals(_filters, value))
                    return;

                _filters = value;
                OnPropertyChanged(nameof(Filters));
            }
        }

        public BoardFilter SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                if (Equals(_selectedFilter, value))
                    return;

                _selectedFilter = value;
                OnPropertyChanged(nameof(SelectedFilter));
            }
        }

        public List<BoardsSorting> Sorting
        {
            get => _sortings;
            private set
            {
                if (Equals(_sortings, value))
                    return;

                _sortings = value;
                OnPropertyChanged(nameof(Sorting));
            }
        }

        public BoardsSorting SelectedSorting
        {
            get => _selectedSorting;
            set
            {
                if (Equals(_selectedSorting, value))
                    return;

                _selectedSorting = value;
                OnPropertyChanged(nameof(SelectedSorting));
            }
        }

        public bool IncludeDates
        {
            get => _includeDates;
            set
            {
                if (_includeDates == value)
                    return;

                _includeDates = value;
                OnPropertyChanged(nameof(IncludeDates));
            }
        }

        public bool IncludeHidden
        {
            get => _includeHidden;
            set
            {
                if (_includeHidden == value)
                    return;

                _includeHidden = value;
                OnPropertyChanged(nameof(IncludeHidden));
            }
        }

        public DateTime FromDate
        {
            get => _fromDate;
            set
            {
                // DateTime.Equals compares ticks, so a change in time of day alone still counts as
                // a change.
                if (DateTime.Equals(_fromDate, value))
                    return;

                _fromDate = value;
                OnPropertyChanged(nameof(FromDate));
            }
        }

        public DateTime ToDate
        {
            get => _toDate;
            set
            {
                if (DateTime.Equals(_toDate, value))
                    return;

                _toDate = value;
                OnPropertyChanged(nameof(ToDate));
            }
        }

        public DateTime AbsoluteMinimumDate
        {
            get => _abosluteMinimumDate;
            set
            {
                if (DateTime.Equals(_abosluteMinimumDate, value))
                    return;

                _abosluteMinimumDate = value;
                OnPropertyChanged(nameof(AbsoluteMinimumDate));
            }
        }

        public DateTime AbsoluteMaximumDate
        {
            get => _absoluteMaximumDate;
            set
            {
                if (DateTime.Equals(_absoluteMaximumDate, value))
                    return;

                _absoluteMaximumDate = value;
                OnPropertyChanged(nameof(AbsoluteMaximumDate));
            }
        }

        public Command SwitchIncludeDatesCommand
        {
            get => _switchIncludeDatesCommand;
            set
            {
                if (Equals(_switchIncludeDatesCommand, value))
                    return;

                _switchIncludeDatesCommand = value;
                OnPropertyChanged(nameof(SwitchIncludeDatesCommand));
            }
        }

        public Command SwitchIncludeHiddenCommand
        {
            get => _switchIncludeHiddenCommand;
            set
            {
                if (Equals(_switchIncludeHiddenCommand, value))
                    return;

                _switchIncludeHiddenCommand = value;
                OnPropertyChanged(nameof(SwitchIncludeHiddenCommand));
            }
        }

        public Command ApplyCommand
        {
            get => _applyCommand;
            set
            {
                if (Equals(_applyCommand, value))
                    return;

                _applyCommand = value;
                OnPropertyChanged(nameof(ApplyCommand));
            }
        }

        public Command CancelCommand
        {
            get => _cancelCommand;
            set
            {
                if (Equals(_cancelCommand, value))
                    return;

                _cancelCommand = value;
                OnPropertyChanged(nameof(CancelCommand));
            }
        }

        /// <summary>
        /// Nothing is saved when leaving; state goes back to the opener only through Apply.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters) {}

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without a usable "filter" parameter the constructor defaults stay: second filter
            // entry, first sorting, dates off and hidden off.
            if (parameters.TryGetValue("filter", out BoardsFilter filter) && filter != null)
            {
                IncludeHidden = filter.IncludeHidden;

                // First throws InvalidOperationException when no entry matches the incoming type
                // or order. The lists must therefore cover every value a caller sends.
                SelectedFilter = Filters.First(f => f.FilterType == filter.Type);
                SelectedSorting = Sorting.First(s => s.Order == filter.Order);

                // A range is restored only when both bounds are present; otherwise the default
                // dates stay and IncludeDates keeps its current value.
                if (filter.From.HasValue && filter.To.HasValue)
                {
                    FromDate = filter.From.Value;
                    ToDate = filter.To.Value;
                    IncludeDates = true;
                }
            }
        }

        void AddFilters()
        {
            Filters = new List<BoardFilter>
            {
                new BoardFilter { Title = LocalizationResourceManager.Instance["OnBoardNumber"], FilterType = BoardFilterType.Board },
                new BoardFilter { Title = LocalizationResourceManager.Instance["OnPartnerName"], FilterType = BoardFilterType.Partner },
                new BoardFilter { Title = LocalizationResourceManager.Instance["OnChatText"], FilterType = BoardFilterType.ChatText },
                new BoardFilter { Title = LocalizationResourceManager.Instance["OnNotes"], FilterType = BoardFilterType.Notes }
            };
            // Index 1 makes the partner-name entry the default filter, so reordering the list
            // changes the default.
            SelectedFilter = Filters[1];

            Sorting = new List<BoardsSorting>
            {
                new BoardsSorting { Title = LocalizationResourceManager.Instance["MostRecentFirst"], Order = BoardsOrder.MostRecentFirst },
                new BoardsSorting { Title = LocalizationResourceManager.Instance["UnreadFirst"], Order = BoardsOrder.UnreadFirst }
            };
            // Most recent first is the default sort.
            SelectedSorting = Sorting[0];
        }

        void SwitchIncludeDates()
        {
            IncludeDates = !IncludeDates;
        }

        void SwitchIncludeHidden()
        {
            IncludeHidden = !IncludeHidden;
        }

        /// <summary>
        /// Builds a new BoardsFilter on each call rather than editing the one received.
        /// SelectedFilter and SelectedSorting must be non-null here, because their FilterType and
        /// Order are read directly.
        /// </summary>
        Task Apply()
        {
            var filter = new BoardsFilter
            {
                IncludeHidden = IncludeHidden,
                Type = SelectedFilter.FilterType,
                Order = SelectedSorting.Order
            };

            // With dates off, From and To stay null. OnNavigatedTo reads that as no range when the
            // page is opened again.
            if (IncludeDates)
            {
                filter.From = FromDate;
                filter.To = ToDate;
            }

            var parameters = new NavigationParameters
            {
                { "filter", filter }
            };

            // Modal back navigation passes the filter under the same "filter" key that
            // OnNavigatedTo reads.
            return _navigationService.GoBackAsync(parameters, useModalNavigation: true);
        }

        Task Cancel()
        {
            // With null parameters, no "filter" key reaches the previous page.
            return _navigationService.GoBackAsync(null, useModalNavigation: true);
        }
    }
}
