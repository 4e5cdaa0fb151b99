// Stand-in for the Prism library, written for this project: finding the pages on screen and calling their lifecycle hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Common
{
    public static class PageUtilities
    {
        /// <summary>The page shown inside a container: the current page of a NavigationPage or TabbedPage, followed down.</summary>
        public static Page GetCurrentPage(Page page)
        {
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigationPage when navigationPage.CurrentPage != null:
                        page = navigationPage.CurrentPage;
                        break;
                    case TabbedPage tabbedPage when tabbedPage.CurrentPage != null:
                        page = tabbedPage.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        /// <summary>The top of the screen: the top modal page or else Application.MainPage (not followed into containers).</summary>
        public static Page GetTopPage(Application application = null)
        {
            var main = (application ?? Application.Current)?.MainPage;
            if (main == null)
            {
                return null;
            }

            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        /// <summary>The page the user sees: the current page of the top modal page or of Application.MainPage.</summary>
        public static Page GetOnScreenPage(Application application = null)
        {
            var top = GetTopPage(application);
            return top == null ? null : GetCurrentPage(top);
        }

        /// <summary>The page itself and the current pages inside it, outermost first.</summary>
        public static List<Page> GetCurrentChain(Page page)
        {
            var chain = new List<Page>();
            while (page != null)
            {
                chain.Add(page);
                page = page switch
                {
                    NavigationPage navigationPage => navigationPage.CurrentPage,
                    TabbedPage tabbedPage => tabbedPage.CurrentPage,
                    _ => null,
                };
            }

            return chain;
        }

        /// <summary>
        /// The page's own view model: its BindingContext, unless that is only inherited from the
        /// parent (a NavigationPage inside a TabbedPage inherits the TabbedPage's view model).
        /// </summary>
        internal static object GetOwnViewModel(Page page)
        {
            var context = page.BindingContext;
            if (context == null || context == page)
            {
                return null;
            }

            if (page.Parent != null && ReferenceEquals(page.Parent.BindingContext, context))
            {
                return null;
            }

            return context;
        }

        /// <summary>Runs the action on the page and on its own view model, each when it implements T.</summary>
        internal static void InvokeViewAndViewModelAction<T>(Page page, Action<T> action) where T : class
        {
            if (page == null)
            {
                return;
            }

            if (page is T view)
            {
                action(view);
            }

            if (GetOwnViewModel(page) is T viewModel)
            {
                action(viewModel);
            }
        }

        internal static async Task InvokeViewAndViewModelActionAsync<T>(Page page, Func<T, Task> action) where T : class
        {
            if (page == null)
            {
                return;
            }

            if (page is T view)
            {
                await action(view);
            }

            if (GetOwnViewModel(page) is T viewModel)
            {
                await action(viewModel);
            }
        }

        internal static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            foreach (var p in GetCurrentChain(page))
            {
                InvokeViewAndViewModelAction<INavigatedAware>(p, aware => aware.OnNavigatedFrom(parameters));
            }
        }

        internal static void OnNavigatedTo(Page page, INavigationParameters parameters)
        {
            foreach (var p in GetCurrentChain(page))
            {
                InvokeViewAndViewModelAction<INavigatedAware>(p, aware => aware.OnNavigatedTo(parameters));
            }
        }

        /// <summary>Calls IInitialize then IInitializeAsync on one page and its own view model.</summary>
        internal static async Task InitializeAsync(Page page, INavigationParameters parameters)
        {
            InvokeViewAndViewModelAction<IInitialize>(page, aware => aware.Initialize(parameters));
            await InvokeViewAndViewModelActionAsync<IInitializeAsync>(page, aware => aware.InitializeAsync(parameters));
        }

        /// <summary>Calls IDestructible on the page, on every page inside it, and on their own view models; innermost first.</summary>
        internal static void DestroyPage(Page page)
        {
            if (page == null)
            {
                return;
            }

            switch (page)
            {
                case NavigationPage navigationPage:
                    foreach (var child in navigationPage.Navigation.NavigationStack.Reverse().ToList())
                    {
                        DestroyPage(child);
                    }

                    break;
                case TabbedPage tabbedPage:
                    foreach (var child in tabbedPage.Children.ToList())
                    {
                        DestroyPage(child);
                    }

                    break;
            }

            InvokeViewAndViewModelAction<IDestructible>(page, aware => aware.Destroy());
        }
    }
}
