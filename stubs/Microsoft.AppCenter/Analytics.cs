// Stand-in for Microsoft.AppCenter.Analytics: each event is one line on stderr.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
            => Log.Line("Analytics", name, properties);
    }
}
