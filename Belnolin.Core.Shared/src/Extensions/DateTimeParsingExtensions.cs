using System;

namespace Belnolin.Core.Shared.Extensions
{
    /// <summary>
    /// Dates travel as day/month/year text, e.g. "05/03/2020".
    /// </summary>
    public static class DateTimeParsingExtensions
    {
        /// <summary>
        /// The slashes are quoted so a culture's date separator never replaces them.
        /// </summary>
        public static string FromDate(this DateTime date) =>
            date.ToString("dd'/'MM'/'yyyy");
        /// <summary>
        /// Throws FormatException when the text is not exactly dd/MM/yyyy; the slashes are quoted
        /// as in FromDate.
        /// </summary>
        public static DateTime ToDate(this string dateString) =>
            DateTime.ParseExact(dateString, "dd'/'MM'/'yyyy", null);
    }
}
