// Stand-in for the Prism library, written for this project: IActiveAware for the tabs of a TabbedPage.
using System.Linq;
using System.Runtime.CompilerServices;
using Prism.Common;
using Xamarin.Forms;

namespace Prism.Navigation.TabbedPages
{
    /// <summary>
    /// Watches a TabbedPage: when its CurrentPage changes, the tab left gets IsActive false and the
    /// tab shown gets IsActive true (the tab page, and the root page of a NavigationPage tab, each
    /// with its own view model). Within the tab shown, a NavigationPage push or pop makes the page
    /// covered or taken away inactive and the page then shown active, as Prism's NavigationPage
    /// behaviour does.
    /// </summary>
    internal static class TabActivation
    {
        sealed class State
        {
            /// <summary>False until the TabbedPage is on screen, so tabs added while it is built do not count.</summary>
            public bool Shown;

            public Page ActiveTab;
        }

        static readonly ConditionalWeakTable<TabbedPage, State> Watched = new ConditionalWeakTable<TabbedPage, State>();

        static readonly ConditionalWeakTable<NavigationPage, TabbedPage> WatchedTabs = new ConditionalWeakTable<NavigationPage, TabbedPage>();

        /// <summary>Starts watching the TabbedPage's tab changes (once per page).</summary>
        internal static void Attach(TabbedPage tabbedPage)
        {
            if (Watched.TryGetValue(tabbedPage, out _))
            {
                return;
            }

            Watched.Add(tabbedPage, new State());
            tabbedPage.CurrentPageChanged += (sender, args) =>
            {
                var page = (TabbedPage)sender;
                if (Watched.TryGetValue(page, out var watched) && watched.Shown)
                {
                    Activate(page);
                }
            };
        }

        /// <summary>Watches the NavigationPage tabs' pushes and pops (each tab once).</summary>
        static void WatchNavigationPages(TabbedPage tabbedPage)
        {
            foreach (var navigationPage in tabbedPage.Children.OfType<NavigationPage>())
            {
                var tab = navigationPage;
                if (WatchedTabs.TryGetValue(tab, out _))
                {
                    continue;
                }

                WatchedTabs.Add(tab, tabbedPage);
                tab.PropertyChanging += (sender, args) =>
                {
                    if (args.PropertyName == NavigationPage.CurrentPageProperty.PropertyName && IsShown(tabbedPage, tab))
                    {
                        PageUtilities.InvokeViewAndViewModelAction<IActiveAware>(tab.CurrentPage, aware => aware.IsActive = false);
                    }
                };
                tab.PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == NavigationPage.CurrentPageProperty.PropertyName && IsShown(tabbedPage, tab))
                    {
                        PageUtilities.InvokeViewAndViewModelAction<IActiveAware>(tab.CurrentPage, aware => aware.IsActive = true);
                    }
                };
            }
        }

        /// <summary>Whether the tab is the one shown of a TabbedPage on screen.</summary>
        static bool IsShown(TabbedPage tabbedPage, Page tab) =>
            Watched.TryGetValue(tabbedPage, out var state) && state.Shown && ReferenceEquals(state.ActiveTab, tab);

        /// <summary>Makes the current tab the active one: called once the TabbedPage is on screen, then on each tab change.</summary>
        internal static void Activate(TabbedPage tabbedPage)
        {
            Attach(tabbedPage);
            var state = Watched.GetValue(tabbedPage, _ => new State());
            state.Shown = true;
            WatchNavigationPages(tabbedPage);
            var current = tabbedPage.CurrentPage;
            if (ReferenceEquals(state.ActiveTab, current))
            {
                return;
            }

            var previous = state.ActiveTab;
            state.ActiveTab = current;
            SetIsActive(previous, false);
            SetIsActive(current, true);
        }

        static void SetIsActive(Page tab, bool isActive)
        {
            if (tab == null)
            {
                return;
            }

            PageUtilities.InvokeViewAndViewModelAction<IActiveAware>(tab, aware => aware.IsActive = isActive);
            if (tab is NavigationPage navigationPage && navigationPage.RootPage != null)
            {
                PageUtilities.InvokeViewAndViewModelAction<IActiveAware>(navigationPage.RootPage, aware => aware.IsActive = isActive);
            }
        }
    }
}
