/*
 * Converts an array of calls into one string with '|' after each call, and back again. Null maps
 * to null and an empty array maps to an empty string, so output from SerializeToCallsString
 * round-trips through GetCallsArray.
 */
using System;
using System.Linq;

namespace Belnolin.Core.Shared.Extensions
{
    public static class BoardCallsExtensions
    {
        public static string[] GetCallsArray(this string actualCalls)
        {
            if (actualCalls == null)
                return null;

            if (actualCalls == String.Empty)
                return new string[0];

            var multipleCallsString = actualCalls.Split('|');
            // The final '|' leaves an empty last element, which is dropped here: "1H||2S|" gives
            // ["1H", "", "2S"].
            return multipleCallsString.Take(multipleCallsString.Length - 1).ToArray();
        }

        public static string SerializeToCallsString(this string[] calls)
        {
            if (calls == null)
                return null;

            var actualCalls = "";

            foreach (var call in calls)
            {
                actualCalls += call + "|";
            }

            return actualCalls;
        }
    }
}
