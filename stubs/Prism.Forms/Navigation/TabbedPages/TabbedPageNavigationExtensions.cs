// Stand-in for the Prism library, written for this project: SelectTabAsync.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation.TabbedPages
{
    public static class TabbedPageNavigationExtensions
    {
        /// <summary>
        /// Makes current the tab, of the TabbedPage that holds the service's page, whose page (or the
        /// root of whose NavigationPage) is registered under the name. The tab left hears
        /// OnNavigatedFrom, the tab shown OnNavigatedTo, and IsActive follows.
        /// </summary>
        public static Task<INavigationResult> SelectTabAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null)
        {
            if (navigationService is PageNavigationService service)
            {
                return service.SelectTabAsync(name, parameters);
            }

            return Task.FromResult<INavigationResult>(NavigationResult.Failed(
                new ArgumentException("SelectTabAsync needs a navigation service made by the PrismApplication.", nameof(navigationService))));
        }
    }
}
