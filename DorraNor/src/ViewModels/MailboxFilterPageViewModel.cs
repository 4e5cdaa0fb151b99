/*
 * Edits a mailbox filter on a modal page. OnNavigatedTo copies the incoming filter's unread switch
 * and date range into bindable properties, then LoadContentTypes fetches the content types and
 * selects the filter's type. The two toggle commands flip the switches. Apply builds a
 * MailboxFilter from the current state and goes back with it, while Cancel goes back with nothing.
 * IsBusy is raised only while the content types load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraNor.Helpers;
using DorraNor.Interfaces;
using DorraNor.Models;
using Microsoft.AppCenter.Crashes;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    /// <summary>
    /// Modal page that edits the mailbox filter. It hands a new MailboxFilter back to MailboxPage
    /// under the "filter" key and never edits the caller's object.
    /// </summary>
    public class MailboxFilterPageViewModel : BindableBase, INavigationAware
    {
        readonly INavigationService _navigationService;
        readonly IDocumentsService _documentsService;

        /// <summary>
        /// The first entry of ContentTypes. Choosing it leaves ContentTypeId null, so every type is
        /// listed.
        /// </summary>
        readonly DocumentContentType _allContentTypes = new DocumentContentType { Title = LocalizationResourceManager.Instance["AllContentTypes"] };

        bool _isBusy;
        List<DocumentContentType> _contentTypes;
        DocumentContentType _selectedContentType;
        bool _includeDates;
        bool _unreadOnly;
        Command _switchIncludeDatesCommand;
        Command _switchUnreadOnlyCommand;
        Command _applyCommand;
        Command _cancelCommand;

        /// <summary>
        /// The default range is the last 14 days. It is only used when IncludeDates is on.
        /// </summary>
        DateTime _fromDate = DateTime.Today.AddDays(-14);
        /// <summary>
        /// Together with _fromDate, the default range runs from 14 days ago to today, which is 15
        /// calendar days counting both ends.
        /// </summary>
        DateTime _toDate = DateTime.Today;
        /// <summary>
        /// Exposed as AbsoluteMaximumDate. It starts at today, and nothing in this class changes it
        /// after construction.
        /// </summary>
        DateTime _absoluteMaximumDate = DateTime.Today;

        public MailboxFilterPageViewModel(INavigationService navigationService, IDocumentsService documentsService)
        {
            _navigationService = navigationService;
            _documentsService = documentsService;

            // Before the server answers, the list already holds one entry and that entry is
            // selected.
            ContentTypes = new List<DocumentContentType> { _allContentTypes };
            SelectedContentType = _allContentTypes;

            // The command parameters are ignored. Command takes an Action, so whoever executes
            // ApplyCommand or CancelCommand does not await the async lambdas.
            SwitchIncludeDatesCommand = new Command((_) => SwitchIncludeDates());
            SwitchUnreadOnlyCommand = new Command((_) => SwitchUnreadOnly());
            ApplyCommand = new Command(async (_) => await Apply());
            CancelCommand = new Command(async (_) => await Cancel());
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                // Each setter returns early on an equal value, so PropertyChanged fires only on a
                // real change; setting IsBusy to false twice raises at most one event.
                if (_isBusy == value)
                    return;

                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public List<DocumentContentType> ContentTypes
        {
            get => _contentTypes;
            private set
            {
                // Equals compares list references here, so each new list built by LoadContentTypes
                // raises a change even when its items are the same.
                if (Equals(_contentTypes, value))
                    return;

                _contentTypes = value;
                OnPropertyChanged(nameof(ContentTypes));
            }
        }

        public DocumentContentType SelectedContentType
        {
            get => _selectedContentType;
            set
            {
                if (Equals(_selectedContentType, value))
                    return;

                _selectedContentType = value;
                OnPropertyChanged(nameof(SelectedContentType));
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

        public bool UnreadOnly
        {
            get => _unreadOnly;
            set
            {
                if (_unreadOnly == value)
                    return;

                _unreadOnly = value;
                OnPropertyChanged(nameof(UnreadOnly));
            }
        }

        public DateTime FromDate
        {
            get => _fromDate;
            set
            {
                // DateTime.Equals compares ticks only, so a value that differs just in Kind counts
                // as equal and is not stored.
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

        public Command SwitchUnreadOnlyCommand
        {
            get => _switchUnreadOnlyCommand;
            set
            {
                if (Equals(_switchUnreadOnlyCommand, value))
                    return;

                _switchUnreadOnlyCommand = value;
                OnPropertyChanged(nameof(SwitchUnreadOnlyCommand));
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

        public void OnNavigatedFrom(INavigationParameters parameters) {}

        /// <summary>
        /// INavigationAware declares this method as void, so the content type load runs on after it
        /// returns, and LoadContentTypes catches its own failures.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without a non-null "filter" parameter the defaults stay in place.
            parameters.TryGetValue("filter", out MailboxFilter filter);

            if (filter != null)
            {
                // The unread switch is taken from the filter even when the filter has no date
                // range.
                UnreadOnly = filter.UnreadOnly;

                // A range is restored only when both ends are set. Apply always sets both ends or
                // neither, so an applied filter round-trips.
                if (filter.From.HasValue && filter.To.HasValue)
                {
                    FromDate = filter.From.Value;
                    ToDate = filter.To.Value;
                    IncludeDates = true;
                }
            }

            await LoadContentTypes(filter?.ContentTypeId);
        }

        /// <summary>
        /// Fills ContentTypes from the server after the "all types" entry and selects the one with
        /// the given id. When loading fails only that entry is offered.
        /// </summary>
        async Task LoadContentTypes(int? selectedId)
        {
            // IsBusy covers the whole fetch, and the finally block clears it even when the request
            // throws.
            IsBusy = true;

            try
            {
                var contentTypes = await _documentsService.GetContentTypes();

                // The "all types" entry is put first on each load, so a server list of 3 types
                // gives 4 entries. A null list from the service makes Concat throw, which lands in
                // the catch.
                ContentTypes = new[] { _allContentTypes }.Concat(contentTypes).ToList();
                // The reference test keeps "all types" from matching by id. For example,
                // selectedId 5 picks the loaded type with Id 5, while selectedId 9 with no such
                // type falls back to "all types".
                SelectedContentType = ContentTypes.FirstOrDefault(c => c != _allContentTypes && c.Id == selectedId) ?? _allContentTypes;
            }
            catch (Exception ex)
            {
                // The error is reported to AppCenter and swallowed, and the properties keep
                // whatever they held when the failing step was reached.
                Crashes.TrackError(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        void SwitchIncludeDates()
        {
            IncludeDates = !IncludeDates;
        }

        void SwitchUnreadOnly()
        {
            UnreadOnly = !UnreadOnly;
        }

        /// <summary>
        /// A new filter is built on each call, so later edits on this page do not reach a filter
        /// already handed back.
        /// </summary>
        Task Apply()
        {
            var filter = new MailboxFilter
            {
                UnreadOnly = UnreadOnly
            };

            // When IncludeDates is off, From and To stay null. FromDate and ToDate still keep
            // their values, so switching dates back on shows the same range again.
            if (IncludeDates)
            {
                filter.From = FromDate;
                filter.To = ToDate;
            }

            // Both "all types" and no selection leave ContentTypeId null, meaning no type filter.
            if (SelectedContentType != null && SelectedContentType != _allContentTypes)
            {
                filter.ContentTypeId = SelectedContentType.Id;
            }

            var parameters = new NavigationParameters
            {
                { "filter", filter }
            };

            // Modal back navigation closes this page and hands the parameters to the page below
            // under "filter".
            return _navigationService.GoBackAsync(parameters, useModalNavigation: true);
        }

        Task Cancel()
        {
            // No parameters are passed, so no "filter" key reaches MailboxPage, which then keeps
            // its list as it is.
            return _navigationService.GoBackAsync(null, useModalNavigation: true);
        }
    }
}
