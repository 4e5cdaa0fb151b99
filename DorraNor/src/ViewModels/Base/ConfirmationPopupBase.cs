using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Mvvm;

namespace DorraNor.ViewModels.Base
{
    /// <summary>
    /// View model of a popup that asks the player for one answer. Whoever opens the popup awaits
    /// Result: Confirm(value) completes it with the value, Cancel() with default(T) (null for a
    /// reference type). Only the first answer counts; later calls change nothing.
    /// </summary>
    public abstract class ConfirmationPopupBase<T> : BindableBase
    {
        // Continuations run asynchronously so the awaiting code never runs inside the command
        // that answered.
        private readonly TaskCompletionSource<T> _result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Completes when the popup has been answered.
        /// </summary>
        public Task<T> Result => _result.Task;

        /// <summary>
        /// Answers the popup with the value. Returns false when it was answered already.
        /// </summary>
        public bool Confirm(T value)
        {
            return _result.TrySetResult(value);
        }

        /// <summary>
        /// Answers the popup with no value. Returns false when it was answered already.
        /// </summary>
        public bool Cancel()
        {
            return _result.TrySetResult(default(T));
        }

        protected new void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            RaisePropertyChanged(propertyName);
        }
    }
}
