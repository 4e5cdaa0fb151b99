// Stand-in for the Prism library, written for this project: the application base that wires container and navigation.
using Prism.AppModel;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>
    /// The constructor makes the container, registers the Prism services (INavigationService,
    /// IPageDialogService, IEventAggregator, IContainerProvider, IContainerRegistry), calls
    /// RegisterTypes and then OnInitialized.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        protected PrismApplicationBase()
        {
            PageRegistry.Clear();
            var container = CreateContainerExtension();
            Container = container;
            ContainerHolder.Current = (IResolveWithNavigation)container;
            RegisterRequiredTypes(container);
            RegisterTypes(container);
            NavigationService = container.Resolve<INavigationService>();
            OnInitialized();
        }

        /// <summary>The application's container.</summary>
        public IContainerProvider Container { get; }

        /// <summary>The application's navigation service: it navigates from the page on screen, or sets MainPage first.</summary>
        public INavigationService NavigationService { get; protected set; }

        protected abstract IContainerExtension CreateContainerExtension();

        /// <summary>The registrations every Prism application has; the container extension adds INavigationService.</summary>
        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<IContainerProvider>((IContainerProvider)containerRegistry);
            containerRegistry.RegisterInstance<IContainerRegistry>(containerRegistry);
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<IPageDialogService, PageDialogService>();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        /// <summary>Tells the pages on screen (the top page and the current pages inside it) and their view models.</summary>
        protected override void OnSleep()
        {
            base.OnSleep();
            foreach (var page in PageUtilities.GetCurrentChain(PageUtilities.GetTopPage(this)))
            {
                PageUtilities.InvokeViewAndViewModelAction<IApplicationLifecycleAware>(page, aware => aware.OnSleep());
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            foreach (var page in PageUtilities.GetCurrentChain(PageUtilities.GetTopPage(this)))
            {
                PageUtilities.InvokeViewAndViewModelAction<IApplicationLifecycleAware>(page, aware => aware.OnResume());
            }
        }
    }
}
