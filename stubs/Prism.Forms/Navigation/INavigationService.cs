// Stand-in for the Prism library, written for this project: INavigationService and its result.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>The outcome of a navigation; a failed navigation carries the exception instead of throwing it.</summary>
    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    /// <summary>
    /// Navigation by page names. Each page's view model gets its own service, bound to that page, so
    /// relative names push onto the NavigationPage that holds the page.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Navigates along "Page1/Page2?key=value": a leading '/' replaces Application.MainPage, each
        /// leading "../" removes one page below the new one, a NavigationPage segment takes the next
        /// segment as its root. useModalNavigation true pushes the first page modally.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>As NavigateAsync(string); an absolute Uri (with a scheme) replaces Application.MainPage.</summary>
        Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>Pops this page from its NavigationPage, or closes the modal that holds it, and tells the page revealed.</summary>
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        /// <summary>Pops the NavigationPage that holds this page back to its root page.</summary>
        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);
    }
}
