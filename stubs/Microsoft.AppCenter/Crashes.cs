// Stand-in for Microsoft.AppCenter.Crashes: each tracked error is one line on stderr with the
// exception's type and message and the properties given.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
            => Log.Line("Crashes", exception == null ? "(no exception)" : exception.GetType().FullName + ": " + exception.Message, properties);
    }
}
