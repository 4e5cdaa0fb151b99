// Stand-in for the Prism library, written for this project: the container interfaces the App uses.
using System;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>Resolves services and view models from the application's container.</summary>
    public interface IContainerProvider
    {
        object Resolve(Type type);

        T Resolve<T>();
    }

    /// <summary>What the App's RegisterTypes registers: pages for navigation and services.</summary>
    public interface IContainerRegistry
    {
        /// <summary>Registers the page under the name (default: its class name); its view model is found by convention.</summary>
        IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page;

        /// <summary>Registers the page under the name (default: its class name) with the view model it gets.</summary>
        IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page where TViewModel : class;

        /// <summary>A new TTo each time TFrom is asked for.</summary>
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        /// <summary>A new T each time.</summary>
        IContainerRegistry Register<T>();

        /// <summary>One TTo, made the first time TFrom is asked for.</summary>
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        /// <summary>One T, made the first time it is asked for.</summary>
        IContainerRegistry RegisterSingleton<T>();

        /// <summary>This instance whenever T is asked for.</summary>
        IContainerRegistry RegisterInstance<T>(T instance);
    }

    /// <summary>A container that both takes registrations and resolves.</summary>
    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }

    /// <summary>Resolving with a given navigation service for every INavigationService the object (or its dependencies) asks for.</summary>
    internal interface IResolveWithNavigation
    {
        object Resolve(Type type, INavigationService navigationService);
    }

    /// <summary>The container of the running PrismApplication, for the view model locator and the navigation service.</summary>
    internal static class ContainerHolder
    {
        static IResolveWithNavigation _current;

        internal static IResolveWithNavigation Current
        {
            get => _current ?? throw new InvalidOperationException("No PrismApplication has been created, so there is no container to make pages and view models.");
            set => _current = value;
        }
    }
}
