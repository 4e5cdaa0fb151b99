// Stand-in for the Prism library, written for this project: the Prism container interfaces on a Unity container.
using System;
using Prism.Ioc;
using Prism.Navigation;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;

namespace Prism.Unity
{
    /// <summary>
    /// Passes Prism's registration and resolution calls straight to the wrapped Unity container,
    /// except for navigation registrations. In this stub those go only into PageRegistry and add
    /// nothing to the container, unlike Prism, which also registers the page type in the container
    /// under its name.
    /// </summary>
    internal sealed class UnityContainerExtension : IContainerExtension, IResolveWithNavigation
    {
        readonly IUnityContainer _container;

        public UnityContainerExtension(IUnityContainer container)
        {
            _container = container;
        }

        public object Resolve(Type type) => _container.Resolve(type);

        public T Resolve<T>() => _container.Resolve<T>();

        public object Resolve(Type type, INavigationService navigationService)
        {
            return _container.Resolve(type, new DependencyOverride(typeof(INavigationService), navigationService));
        }

        public IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Xamarin.Forms.Page
        {
            PageRegistry.Register(name ?? typeof(TView).Name, typeof(TView), null);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Xamarin.Forms.Page where TViewModel : class
        {
            PageRegistry.Register(name ?? typeof(TView).Name, typeof(TView), typeof(TViewModel));
            return this;
        }

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            _container.RegisterType<TFrom, TTo>();
            return this;
        }

        public IContainerRegistry Register<T>()
        {
            _container.RegisterType<T>();
            return this;
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            _container.RegisterType<TFrom, TTo>(new ContainerControlledLifetimeManager());
            return this;
        }

        public IContainerRegistry RegisterSingleton<T>()
        {
            _container.RegisterType<T>(new ContainerControlledLifetimeManager());
            return this;
        }

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            _container.RegisterInstance<T>(instance);
            return this;
        }

        /// <summary>INavigationService asked for outside a page: the application's service, which navigates from the page on screen.</summary>
        internal void RegisterNavigationService()
        {
            _container.RegisterFactory<INavigationService>(c => new PageNavigationService(null));
        }
    }
}
