// Stand-in helper for Microsoft.AppCenter Analytics and Crashes: writes one line to stderr.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    internal static class Log
    {
        public static void Line(string source, string text, IDictionary<string, string> properties)
        {
            var line = source + ": " + OneLine(text);
            if (properties != null && properties.Count > 0)
                line += " {" + string.Join(", ", properties.Select(p => OneLine(p.Key) + "=" + OneLine(p.Value))) + "}";
            // Unlike App Center, nothing is queued or sent to the service.
            Console.Error.WriteLine(line);
        }

        private static string OneLine(string text)
            => (text ?? string.Empty).Replace("\r", " ").Replace("\n", " ");
    }
}
