// Stand-in for the Prism library, written for this project: the result a navigation returns.
using System;

namespace Prism.Navigation
{
    internal sealed class NavigationResult : INavigationResult
    {
        NavigationResult(bool success, Exception exception)
        {
            Success = success;
            Exception = exception;
        }

        public bool Success { get; }

        public Exception Exception { get; }

        internal static NavigationResult Succeeded => new NavigationResult(true, null);

        internal static NavigationResult Failed(Exception exception) => new NavigationResult(false, exception);

        /// <summary>A failed result; the failure is also written to stderr, as nobody may look at the result.</summary>
        internal static NavigationResult Fail(string what, Exception exception)
        {
            Console.Error.WriteLine($"Prism navigation failed {what}: {exception.GetType().Name}: {exception.Message}");
            return Failed(exception);
        }
    }
}
