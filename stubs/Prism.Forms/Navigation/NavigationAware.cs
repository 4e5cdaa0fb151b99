// Stand-in for the Prism library, written for this project: the interfaces through which pages and view models hear navigation.
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>Told when its page is left (OnNavigatedFrom) and when its page is reached (OnNavigatedTo).</summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    /// <summary>The same as INavigatedAware.</summary>
    public interface INavigationAware : INavigatedAware
    {
    }

    /// <summary>Called once, when its page was created by a navigation, before the page is shown.</summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    /// <summary>Awaited once, when its page was created by a navigation, before the page is shown.</summary>
    public interface IInitializeAsync
    {
        Task InitializeAsync(INavigationParameters parameters);
    }

    /// <summary>Called when its page leaves the app's page tree for good.</summary>
    public interface IDestructible
    {
        void Destroy();
    }
}
