// Stand-in for the Prism library, written for this project: the navigation service bound to one page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Navigation.TabbedPages;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigates from the page (or view) it belongs to; with no owner (the application's service) it
    /// navigates from the page on screen, or sets Application.MainPage when there is none yet.
    /// </summary>
    internal sealed class PageNavigationService : INavigationService
    {
        internal PageNavigationService(Element owner)
        {
            Owner = owner;
        }

        /// <summary>The page or view the service belongs to; null for the application's service.</summary>
        internal Element Owner { get; set; }

        /// <summary>The page this service navigates from: the owner's page, or the page on screen.</summary>
        internal Page CurrentPage
        {
            get
            {
                var element = Owner;
                while (element != null && !(element is Page))
                {
                    element = element.Parent;
                }

                return element as Page ?? PageUtilities.GetOnScreenPage();
            }
        }

        public Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            if (uri == null)
            {
                return Task.FromResult<INavigationResult>(NavigationResult.Failed(new ArgumentNullException(nameof(uri))));
            }

            // An absolute Uri ("app://x/MainPage") is an absolute navigation by its path.
            string text = uri.IsAbsoluteUri ? uri.PathAndQuery : uri.OriginalString;
            return NavigateAsync(text, parameters, useModalNavigation, animated);
        }

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                await NavigateCoreAsync(name, parameters, useModalNavigation, animated);
                return NavigationResult.Succeeded;
            }
            catch (Exception ex)
            {
                // Unlike Prism, which only returns the failed result, this stub also writes the
                // exception's type and message to standard error through Fail; the exception is
                // still not rethrown, so callers must look at Success.
                return NavigationResult.Fail($"navigating to '{name}'", ex);
            }
        }

        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                await GoBackCoreAsync(parameters, useModalNavigation, animated);
                return NavigationResult.Succeeded;
            }
            catch (Exception ex)
            {
                return NavigationResult.Fail("going back", ex);
            }
        }

        public async Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
        {
            try
            {
                var page = CurrentPage;
                var navigationPage = GetNavigationPage(page)
                    ?? throw new InvalidOperationException("The page is not inside a NavigationPage, so it has no root to go back to.");
                var stack = navigationPage.Navigation.NavigationStack.ToList();
                if (stack.Count < 2)
                {
                    throw new InvalidOperationException("The NavigationPage already shows its root page.");
                }

                PageUtilities.OnNavigatedFrom(stack[stack.Count - 1], Copy(parameters, NavigationMode.Back));
                await navigationPage.PopToRootAsync(true);
                PageUtilities.OnNavigatedTo(navigationPage.RootPage, Copy(parameters, NavigationMode.Back));
                for (int i = stack.Count - 1; i >= 1; i--)
                {
                    PageUtilities.DestroyPage(stack[i]);
                }

                return NavigationResult.Succeeded;
            }
            catch (Exception ex)
            {
                return NavigationResult.Fail("going back to the root page", ex);
            }
        }

        /// <summary>Selects the tab (of the TabbedPage holding this page) whose page, or NavigationPage root, has the name.</summary>
        internal Task<INavigationResult> SelectTabAsync(string name, INavigationParameters parameters)
        {
            try
            {
                Element element = CurrentPage;
                while (element != null && !(element is TabbedPage))
                {
                    element = element.Parent;
                }

                var tabbedPage = element as TabbedPage
                    ?? throw new InvalidOperationException("The page is not inside a TabbedPage.");
                var tab = tabbedPage.Children.FirstOrDefault(child =>
                        PageRegistry.HasName(child, name)
                        || (child is NavigationPage navigationPage && PageRegistry.HasName(navigationPage.RootPage, name)))
                    ?? throw new KeyNotFoundException($"The TabbedPage has no tab named '{name}'.");

                TabActivation.Attach(tabbedPage);
                if (!ReferenceEquals(tabbedPage.CurrentPage, tab))
                {
                    var previous = tabbedPage.CurrentPage;
                    PageUtilities.OnNavigatedFrom(previous, Copy(parameters, NavigationMode.New));
                    tabbedPage.CurrentPage = tab;
                    TabActivation.Activate(tabbedPage);
                    PageUtilities.OnNavigatedTo(tab, Copy(parameters, NavigationMode.New));
                }

                return Task.FromResult<INavigationResult>(NavigationResult.Succeeded);
            }
            catch (Exception ex)
            {
                return Task.FromResult<INavigationResult>(NavigationResult.Fail($"selecting the tab '{name}'", ex));
            }
        }

        /// <summary>
        /// Unlike Prism, which first asks the page being left through IConfirmNavigation or
        /// IConfirmNavigationAsync whether it may be left, this stub navigates without any such
        /// check.
        /// </summary>
        async Task NavigateCoreAsync(string uri, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var application = Application.Current ?? throw new InvalidOperationException("There is no Xamarin.Forms Application.");
            var segments = Segment.Parse(uri, out bool absolute, out int pops);
            if (segments.Count == 0)
            {
                throw new ArgumentException($"The navigation URI '{uri}' names no page.", nameof(uri));
            }

            var from = absolute ? null : CurrentPage;
            var created = new List<Created>();
            var removed = new List<Page>();
            var queue = new Queue<Segment>(segments);
            bool first = true;
            while (queue.Count > 0)
            {
                var page = await BuildAsync(queue, parameters, created);
                if (first)
                {
                    // The page left behind hears it before the new page is shown.
                    var leaving = absolute ? PageUtilities.GetTopPage(application) : from;
                    if (leaving != null)
                    {
                        PageUtilities.OnNavigatedFrom(leaving, Copy(parameters, NavigationMode.New));
                    }
                }

                if (first && absolute)
                {
                    removed.AddRange(await ReplaceMainPageAsync(application, page));
                }
                else
                {
                    removed.AddRange(await PushAsync(application, from, page, first ? useModalNavigation : null, first ? pops : 0, animated));
                }

                from = PageUtilities.GetCurrentPage(page);
                first = false;
            }

            foreach (var item in created)
            {
                PageUtilities.InvokeViewAndViewModelAction<INavigatedAware>(item.Page, aware => aware.OnNavigatedTo(item.Parameters));
                if (item.Page is TabbedPage tabbedPage)
                {
                    // The tabs were built with the TabbedPage; the one shown hears the navigation too.
                    var tabChain = PageUtilities.GetCurrentChain(tabbedPage).Skip(1);
                    foreach (var tabPage in tabChain)
                    {
                        PageUtilities.InvokeViewAndViewModelAction<INavigatedAware>(tabPage, aware => aware.OnNavigatedTo(item.Parameters));
                    }

                    TabActivation.Activate(tabbedPage);
                }
            }

            // Pages taken off screen by "/" or "../" go last, once the new pages have been told.
            foreach (var old in removed)
            {
                PageUtilities.DestroyPage(old);
            }
        }

        /// <summary>
        /// Creates the page of the next segment and initializes it. A NavigationPage segment takes the
        /// following page segment as its root and has any further page segments pushed onto it.
        /// </summary>
        async Task<Page> BuildAsync(Queue<Segment> queue, INavigationParameters parameters, List<Created> created)
        {
            var segment = queue.Dequeue();
            var type = PageRegistry.GetPageType(segment.Name);
            var pageParameters = segment.ParametersFor(parameters);

            if (typeof(NavigationPage).IsAssignableFrom(type))
            {
                int position = created.Count;
                Page root = null;
                if (queue.Count > 0 && !IsNavigationPage(queue.Peek()))
                {
                    root = await BuildAsync(queue, parameters, created);
                }

                var navigationPage = CreateNavigationPage(type, root);
                created.Insert(position, new Created(navigationPage, pageParameters));
                await PageUtilities.InitializeAsync(navigationPage, pageParameters);
                while (queue.Count > 0 && !IsNavigationPage(queue.Peek()))
                {
                    var next = await BuildAsync(queue, parameters, created);
                    await navigationPage.PushAsync(next, false);
                }

                return navigationPage;
            }

            var page = CreatePage(type);
            created.Add(new Created(page, pageParameters));
            await PageUtilities.InitializeAsync(page, pageParameters);
            if (page is TabbedPage tabbedPage)
            {
                await InitializeTabsAsync(tabbedPage, pageParameters);
            }

            return page;
        }

        /// <summary>Initializes the tabs built with a TabbedPage and selects the tab named by the "selectedTab" parameter.</summary>
        static async Task InitializeTabsAsync(TabbedPage tabbedPage, NavigationParameters parameters)
        {
            TabActivation.Attach(tabbedPage);
            foreach (var tab in tabbedPage.Children.ToList())
            {
                await PageUtilities.InitializeAsync(tab, parameters);
                if (tab is NavigationPage navigationPage && navigationPage.RootPage != null)
                {
                    await PageUtilities.InitializeAsync(navigationPage.RootPage, parameters);
                }
            }

            if (parameters.TryGetValue("selectedTab", out string selectedTab) && !string.IsNullOrEmpty(selectedTab))
            {
                var tab = tabbedPage.Children.FirstOrDefault(child =>
                        PageRegistry.HasName(child, selectedTab)
                        || (child is NavigationPage navigationPage && PageRegistry.HasName(navigationPage.RootPage, selectedTab)))
                    ?? throw new KeyNotFoundException($"The TabbedPage has no tab named '{selectedTab}'.");
                tabbedPage.CurrentPage = tab;
            }
        }

        Page CreatePage(Type type)
        {
            // A navigation service asked for by the page's constructor navigates from the page once it exists.
            var service = new PageNavigationService(null);
            var page = (Page)ContainerHolder.Current.Resolve(type, service);
            service.Owner = page;
            if (page.BindingContext == null && !page.IsSet(Mvvm.ViewModelLocator.AutowireViewModelProperty))
            {
                // Pages reached by navigation get their view model even without the XAML attribute.
                Mvvm.ViewModelLocator.Autowire(page);
            }

            return page;
        }

        static NavigationPage CreateNavigationPage(Type type, Page root)
        {
            if (root != null)
            {
                var withRoot = type.GetConstructors()
                    .FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsAssignableFrom(root.GetType()));
                if (withRoot != null)
                {
                    return (NavigationPage)withRoot.Invoke(new object[] { root });
                }

                var page = (NavigationPage)Activator.CreateInstance(type);
                page.PushAsync(root, false).GetAwaiter().GetResult();
                return page;
            }

            return (NavigationPage)Activator.CreateInstance(type);
        }

        static bool IsNavigationPage(Segment segment) => typeof(NavigationPage).IsAssignableFrom(PageRegistry.GetPageType(segment.Name));

        /// <summary>The NavigationPage that holds the page (or the page itself when it is one).</summary>
        static NavigationPage GetNavigationPage(Page page)
        {
            if (page is NavigationPage self)
            {
                return self;
            }

            return page?.Parent as NavigationPage;
        }

        /// <summary>The page's ancestor that is on the modal stack, or null when the page is not shown modally.</summary>
        static Page GetModalRoot(Application application, Page page)
        {
            var modals = application.MainPage?.Navigation.ModalStack;
            if (modals == null)
            {
                return null;
            }

            Element element = page;
            while (element != null)
            {
                if (element is Page candidate && modals.Contains(candidate))
                {
                    return candidate;
                }

                element = element.Parent;
            }

            return null;
        }

        /// <summary>Closes every modal page and replaces MainPage; returns the pages taken away, top first.</summary>
        static async Task<List<Page>> ReplaceMainPageAsync(Application application, Page page)
        {
            var oldMain = application.MainPage;
            var removed = new List<Page>();
            if (oldMain != null)
            {
                while (oldMain.Navigation.ModalStack.Count > 0)
                {
                    removed.Add(await oldMain.Navigation.PopModalAsync(false));
                }

                removed.Add(oldMain);
            }

            application.MainPage = page;
            return removed;
        }

        /// <summary>
        /// Pushes the page onto the NavigationPage that holds 'from', or modally when asked, when the
        /// page is itself a NavigationPage, or when 'from' has no NavigationPage; removes 'pops' pages
        /// below it and returns them.
        /// </summary>
        static async Task<List<Page>> PushAsync(Application application, Page from, Page page, bool? useModalNavigation, int pops, bool animated)
        {
            var removed = new List<Page>();
            if (application.MainPage == null)
            {
                application.MainPage = page;
                return removed;
            }

            var navigationPage = GetNavigationPage(from);
            bool modal = useModalNavigation == true || page is NavigationPage || navigationPage == null;
            if (modal)
            {
                if (pops > 0)
                {
                    throw new InvalidOperationException("\"../\" removes pages from a NavigationPage, but this navigation is modal.");
                }

                await application.MainPage.Navigation.PushModalAsync(page, animated);
                return removed;
            }

            await navigationPage.PushAsync(page, animated);
            for (int i = 0; i < pops; i++)
            {
                var stack = navigationPage.Navigation.NavigationStack;
                if (stack.Count < 2)
                {
                    break;
                }

                var below = stack[stack.Count - 2];
                navigationPage.Navigation.RemovePage(below);
                removed.Add(below);
            }

            return removed;
        }

        /// <summary>
        /// Unlike Prism, going back here never asks the page or its view model whether it may be
        /// left (Prism checks IConfirmNavigation and IConfirmNavigationAsync), so a page cannot
        /// refuse to be popped or closed.
        /// </summary>
        async Task GoBackCoreAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var application = Application.Current ?? throw new InvalidOperationException("There is no Xamarin.Forms Application.");
            var page = CurrentPage ?? throw new InvalidOperationException("There is no page to go back from.");
            var navigationPage = GetNavigationPage(page);
            bool canPop = navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1;
            var modalRoot = GetModalRoot(application, page);

            // Asked for modal, the modal holding the page closes, and there must be one.
            bool popModal = useModalNavigation == true || !canPop;
            if (popModal)
            {
                if (modalRoot == null)
                {
                    throw new InvalidOperationException("The page is neither above another page in a NavigationPage nor shown modally.");
                }

                var modals = application.MainPage.Navigation.ModalStack;
                if (!ReferenceEquals(modals[modals.Count - 1], modalRoot))
                {
                    throw new InvalidOperationException("The modal page that holds this page is not the top one.");
                }

                var modalBack = Copy(parameters, NavigationMode.Back);
                PageUtilities.OnNavigatedFrom(modalRoot, modalBack);
                var closed = await application.MainPage.Navigation.PopModalAsync(animated);
                PageUtilities.OnNavigatedTo(PageUtilities.GetTopPage(application), modalBack);
                PageUtilities.DestroyPage(closed);
                return;
            }

            var top = navigationPage.CurrentPage;
            // The page left and the page returned to share the parameters, so what the page left
            // adds in OnNavigatedFrom reaches the other one's OnNavigatedTo.
            var back = Copy(parameters, NavigationMode.Back);
            PageUtilities.OnNavigatedFrom(top, back);
            var popped = await navigationPage.PopAsync(animated);
            PageUtilities.OnNavigatedTo(navigationPage.CurrentPage, back);
            PageUtilities.DestroyPage(popped ?? top);
        }

        /// <summary>The copy of the caller's parameters a page receives, marked with how the page is reached.</summary>
        static NavigationParameters Copy(INavigationParameters parameters, NavigationMode mode)
        {
            var copy = new NavigationParameters { Mode = mode };
            if (parameters != null)
            {
                foreach (var entry in parameters)
                {
                    copy.Add(entry.Key, entry.Value);
                }
            }

            return copy;
        }

        sealed class Created
        {
            public Created(Page page, NavigationParameters parameters)
            {
                Page = page;
                Parameters = parameters;
            }

            public Page Page { get; }

            public NavigationParameters Parameters { get; }
        }

        /// <summary>A page name of a navigation URI.</summary>
        sealed class Segment
        {
            Segment(string name)
            {
                Name = name;
            }

            public string Name { get; }

            /// <summary>
            /// Unlike Prism, which reads a segment's "?key=value" query into the parameters of that
            /// page, this stub gives each segment only a copy of the caller's parameters marked
            /// New. Any query text stays part of Name as it was split from the URI.
            /// </summary>
            public NavigationParameters ParametersFor(INavigationParameters parameters) => Copy(parameters, NavigationMode.New);

            /// <summary>Splits "/A/B" into segments; counts the leading "../" parts.</summary>
            public static List<Segment> Parse(string uri, out bool absolute, out int pops)
            {
                if (string.IsNullOrWhiteSpace(uri))
                {
                    throw new ArgumentException("The navigation URI is empty.", nameof(uri));
                }

                uri = uri.Trim();
                absolute = uri.StartsWith("/", StringComparison.Ordinal);
                pops = 0;
                var segments = new List<Segment>();
                foreach (var part in uri.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (part == "..")
                    {
                        if (segments.Count > 0 || absolute)
                        {
                            throw new ArgumentException($"\"..\" may only lead a relative URI: '{uri}'.", nameof(uri));
                        }

                        pops++;
                        continue;
                    }

                    segments.Add(new Segment(part));
                }

                return segments;
            }
        }
    }
}
