using System;
using System.Collections.Generic;

namespace DorraNor.AppLogging.Interfaces
{
    /// <summary>
    /// Where a view model reports what went wrong or what happened, without naming the crash or
    /// analytics service behind it.
    /// </summary>
    public interface IAppLogger
    {
        /// <summary>
        /// Reports a handled exception with optional context values.
        /// </summary>
        void LogError(Exception exception, IDictionary<string, string> properties = null);

        /// <summary>
        /// Reports a named event with optional context values.
        /// </summary>
        void LogEvent(string eventName, IDictionary<string, string> properties = null);
    }
}
