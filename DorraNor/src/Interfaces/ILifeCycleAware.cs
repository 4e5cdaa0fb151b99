using System.Threading.Tasks;

namespace DorraNor.Interfaces
{
    /// <summary>
    /// Indicates that a class needs to be informed about appearance and disappearance actions
    /// </summary>
    public interface ILifeCycleAware
    {
        /// <summary>
        /// Method invocation expected whenever
        ///     - ViewModel begin to be observed by user
        ///     - re-activated after suspend
        /// </summary>
        Task OnAppearing();

        /// <summary>
        /// Method invocation expected whenever
        ///     - ViewModel not to be observed by user anymore (destroyed)
        ///     - suspended (deactivated)
        /// </summary>
        Task OnDisappearing();
    }
}
