/*
 * Shows a paged, filterable list of mailbox documents and lets the user open one as a PDF or
 * forward it by email. OnNavigatedTo loads the first page and fetches the storage connection
 * string. Refresh reloads from page zero, and LoadMore appends later pages until one comes back
 * empty. The filter is edited on a modal page and comes back as a "filter" parameter on back
 * navigation, which resets paging and reloads. The page counter, the more-pages flag and the
 * filter are shared by every fetch, so all of them ask the same service with the same filter
 * arguments.
 */
using DorraNor.Helpers;
using DorraNor.Interfaces;
using Microsoft.AppCenter.Crashes;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using DorraNor.Models;

namespace DorraNor.ViewModels
{
    public class MailboxPageViewModel : BindableBase, INavigationAware, INavigatedAware
    {
        /// <summary>
        /// Starts as true through its field initializer, so the page shows as busy until the first
        /// load in OnNavigatedTo finishes.
        /// </summary>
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
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Only Refresh sets this, so the refresh indicator stays separate from the IsBusy state
        /// used by the other actions.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                {
                    return;
                }

                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// OnNavigatedTo and Refresh replace the whole collection, while LoadMore adds to the
        /// current instance, so LoadMore relies on an earlier load having set it.
        /// </summary>
        public ObservableCollection<Document> Documents
        {
            get => _documents;
            set
            {
                if (Equals(_documents, value))
                {
                    return;
                }

                _documents = value;
                RaisePropertyChanged(nameof(Documents));
            }
        }

        /// <summary>
        /// The command setters are private; each command is created once in the constructor.
        /// </summary>
        public Command RefreshCommand
        {
            get => _refreshCommand;
            private set
            {
                if (Equals(_refreshCommand, value))
                {
                    return;
                }

                _refreshCommand = value;
                RaisePropertyChanged(nameof(RefreshCommand));
            }
        }

        public Command LoadMoreCommand
        {
            get => _loadMoreCommand;
            private set
            {
                if (Equals(_loadMoreCommand, value))
                {
                    return;
                }

                _loadMoreCommand = value;
                RaisePropertyChanged(nameof(LoadMoreCommand));
            }
        }

        public Command FilterCommand
        {
            get => _filterCommand;
            private set
            {
                if (Equals(_filterCommand, value))
                {
                    return;
                }

                _filterCommand = value;
                RaisePropertyChanged(nameof(FilterCommand));
            }
        }

        public Command OpenDocumentCommand
        {
            get => _openDocumentCommand;
            private set
            {
                if (Equals(_openDocumentCommand, value))
                {
                    return;
                }

                _openDocumentCommand = value;
                RaisePropertyChanged(nameof(OpenDocumentCommand));
            }
        }

        public Command ForwardToEmailCommand
        {
            get => _forwardToEmailCommand;
            private set
            {
                if (Equals(_forwardToEmailCommand, value))
                {
                    return;
                }

                _forwardToEmailCommand = value;
                RaisePropertyChanged(nameof(ForwardToEmailCommand));
            }
        }

        public MailboxPageViewModel(INavigationService navigationService, IDocumentsService documentsService, IPageDialogService pageDialogService)
        {
            _navigationService = navigationService;
            _documentsService = documentsService;
            _pageDialogService = pageDialogService;

            // Command runs these lambdas without awaiting them, so each handler catches its own
            // exceptions instead of passing them to the caller.
            RefreshCommand = new Command(async _ => await Refresh());
            LoadMoreCommand = new Command(async _ => await LoadMore());
            FilterCommand = new Command(async _ => await OpenFilter());
            // The command parameter is passed through untouched; OpenDocument and ForwardToEmail
            // ignore anything that is not a Document.
            OpenDocumentCommand = new Command(async o => await OpenDocument(o));
            ForwardToEmailCommand = new Command(async o => await ForwardToEmail(o));
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// On back navigation without a "filter" parameter, for example on return from the PDF
        /// page, it returns early and keeps the current list. A returned filter resets paging to
        /// page zero and reloads. On forward navigation it loads the current page, which starts at
        /// zero.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                if (!parameters.TryGetValue("filter", out MailboxFilter filter))
                {
                    return;
                }

                _filter = filter;
                _page = 0;
                _canLoadMore = true;
            }

            IsBusy = true;

            try
            {
                // Stored for OpenDocument, which builds its file client from it; it stays null if
                // this call fails.
                _connectionString = await _documentsService.GetConnectionString();
                // With no filter, From, To and ContentTypeId are passed as null and UnreadOnly as
                // false.
                var documents = await _documentsService.GetDocuments(_page, _filter?.From, _filter?.To, _filter?.UnreadOnly ?? false, _filter?.ContentTypeId);
                Documents = new ObservableCollection<Document>(documents);
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>();
                // PlayerId is recorded as null when there is no current player.
                properties.Add("PlayerId", App.CurrentPlayer?.PlayerId.ToString());
                Crashes.TrackError(ex, properties);

                await _pageDialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Error"], LocalizationResourceManager.Instance["OpenMailboxError"], LocalizationResourceManager.Instance["OK"]);
                // A failed first load leaves the page instead of showing an empty list.
                await _navigationService.GoBackAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task Refresh()
        {
            IsRefreshing = true;

            // Resetting both values makes a later LoadMore continue from page 1 with paging turned
            // back on.
            _page = 0;
            _canLoadMore = true;

            try
            {
                var documents = await _documentsService.GetDocuments(_page, _filter?.From, _filter?.To, _filter?.UnreadOnly ?? false, _filter?.ContentTypeId);

                Documents = new ObservableCollection<Document>(documents);
            }
            catch (Exception ex)
            {
                // On failure the previous list stays. IsRefreshing is still cleared below because
                // the exception is caught here.
                Crashes.TrackError(ex);
            }

            IsRefreshing = false;
        }

        /// <summary>
        /// The page index goes up before the fetch. After the initial page 0, the first call asks
        /// for page 1, the next for page 2, and so on. After an empty page, later calls only toggle
        /// IsBusy until Refresh or a new filter turns paging back on.
        /// </summary>
        private async Task LoadMore()
        {
            IsBusy = true;

            if (_canLoadMore)
            {
                _page++;

                try
                {
                    var documents = await _documentsService.GetDocuments(_page, _filter?.From, _filter?.To, _filter?.UnreadOnly ?? false, _filter?.ContentTypeId);

                    // An empty page turns paging off; its zero items still pass through the loop
                    // below.
                    if (documents.Count == 0)
                    {
                        _canLoadMore = false;
                    }

                    foreach (var document in documents)
                    {
                        Documents.Add(document);
                    }
                }
                catch (Exception ex)
                {
                    // The page is asked for again on the next load.
                    _page--;
                    Crashes.TrackError(ex);
                }
            }

            IsBusy = false;
        }

        private Task OpenFilter()
        {
            // The current filter, which may be null, goes to the filter page. The user's choice
            // comes back through OnNavigatedTo.
            var parameters = new NavigationParameters { { "filter", _filter } };

            return _navigationService.NavigateAsync("BaseNavigationPage/MailboxFilterPage", parameters, useModalNavigation: true);
        }

        private async Task OpenDocument(object parameter)
        {
            if (parameter is Document document)
            {
                IsBusy = true;

                try
                {
                    // Builds the file client from the share, folder and file name stored on the
                    // document, using the connection string fetched in OnNavigatedTo.
                    var azureFileClient = new Azure.Storage.Files.Shares.ShareClient(_connectionString, document.AzureShare).GetDirectoryClient(document.AzureFolder).GetFileClient(document.AzureFilename);
                    // The local copy is named after the remote file name in the cache directory.
                    // FileMode.Create below overwrites an earlier copy with the same name.
                    var filename = Path.Combine(FileSystem.CacheDirectory, document.AzureFilename);

                    // Reading starts at offset 0, so the whole remote file is copied.
                    using (var stream = await azureFileClient.OpenReadAsync(0, null, null))
                    using (var fileStream = File.Open(filename, FileMode.Create))
                    {
                        await stream.CopyToAsync(fileStream);
                    }

                    // The file is closed before the PDF page opens it.
                    var parameters = new NavigationParameters { { "file", filename } };
                    await _navigationService.NavigateAsync("PdfPage", parameters);

                    // The read state is updated only after navigation to the PDF page returns, and
                    // it takes the value the service returns.
                    document.Read = await _documentsService.Read(document.Id);
                }
                catch (Exception ex)
                {
                    var properties = new Dictionary<string, string>();
                    properties.Add("DocumentId", document?.Id.ToString());
                    properties.Add("Name", document?.AzureFilename);
                    properties.Add("Folder", document?.AzureFolder);
                    properties.Add("Share", document?.AzureShare);
                    Crashes.TrackError(ex, properties);

                    // Any failure in download, navigation or marking as read gives the same alert
                    // and leaves the list unchanged.
                    await _pageDialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Error"], LocalizationResourceManager.Instance["OpenDocumentError"], LocalizationResourceManager.Instance["OK"]);
                }
                finally
                {
                    IsBusy = false;
                }
            }
        }

        private async Task ForwardToEmail(object parameter)
        {
            // IsBusy is set before the type check, so a parameter that is not a Document only
            // toggles it.
            IsBusy = true;

            if (parameter is Document document)
            {
                try
                {
                    await _documentsService.ForwardToEmail(document.Id);
                    await _pageDialogService.DisplayAlertAsync(LocalizationResourceManager.Instance["Success"], LocalizationResourceManager.Instance["ForwardDocumentSuccess"], LocalizationResourceManager.Instance["OK"]);
                }
                catch (Exception ex)
                {
                    // A failed forward is only tracked and shows no alert, while a success shows a
                    // confirmation.
                    Crashes.TrackError(ex);
                }
            }

            IsBusy = false;
        }

        private readonly INavigationService _navigationService;
        private readonly IDocumentsService _documentsService;
        private readonly IPageDialogService _pageDialogService;

        /// <summary>
        /// Null until OnNavigatedTo has fetched it.
        /// </summary>
        private string _connectionString;
        /// <summary>
        /// Null means no filter; it is replaced only by a filter returned from the filter page.
        /// </summary>
        private MailboxFilter _filter;
        private bool _canLoadMore = true;
        /// <summary>
        /// Zero-based index of the last page fetched. LoadMore raises it and lowers it again on
        /// failure.
        /// </summary>
        private int _page = 0;

        private bool _isBusy = true;
        private bool _isRefreshing = false;

        ObservableCollection<Document> _documents;
        Command _refreshCommand;
        Command _loadMoreCommand;
        Command _filterCommand;
        Command _openDocumentCommand;
        Command _forwardToEmailCommand;
    }
}
