using System.Text;
using Xamarin.Forms;

namespace DorraNor.Helpers
{
    /// <summary>
    /// Text shaping for labels: calls and contracts as formatted text with red hearts and
    /// diamonds, placeholders for empty values and shortened names.
    /// </summary>
    public static class StringHelper
    {
        public const string EmptyPlaceholder = "-";
        private const string Ellipsis = "…";
        private static readonly Color RedSuitColor = Color.FromHex("#D0021B");

        /// <summary>
        /// The text as formatted text whose ♥ and ♦ are red; null gives an empty FormattedString.
        /// </summary>
        public static FormattedString Format(this string text)
        {
            return ChangeHeartOrDiamondColor(text);
        }

        /// <summary>
        /// Like Format, in bold, for the contract of a result.
        /// </summary>
        public static FormattedString FormatContract(this string contract)
        {
            var formatted = ChangeHeartOrDiamondColor(contract);
            foreach (var span in formatted.Spans)
            {
                span.FontAttributes = FontAttributes.Bold;
            }

            return formatted;
        }

        /// <summary>
        /// Splits the text into spans so that each ♥ and ♦ is red and the rest keeps the label's
        /// colour. "4♥x" gives "4", red "♥", "x".
        /// </summary>
        public static FormattedString ChangeHeartOrDiamondColor(string text)
        {
            var formatted = new FormattedString();
            if (string.IsNullOrEmpty(text))
            {
                return formatted;
            }

            var plain = new StringBuilder();
            foreach (var character in text)
            {
                var symbol = character.ToString();
                if (symbol == GeneralCards.Hearts || symbol == GeneralCards.Diamonds)
                {
                    if (plain.Length > 0)
                    {
                        formatted.Spans.Add(new Span { Text = plain.ToString() });
                        plain.Clear();
                    }

                    formatted.Spans.Add(new Span { Text = symbol, TextColor = RedSuitColor });
                }
                else
                {
                    plain.Append(character);
                }
            }

            if (plain.Length > 0)
            {
                formatted.Spans.Add(new Span { Text = plain.ToString() });
            }

            return formatted;
        }

        /// <summary>
        /// "-" for a null, empty or blank value (a void suit), else the value.
        /// </summary>
        public static string ReplaceEmpty(this string value)
        {
            return string.IsNullOrWhiteSpace(value) ? EmptyPlaceholder : value;
        }

        /// <summary>
        /// Shortens the text to at most maxLength characters, the last being "…" when it was cut.
        /// Null stays null.
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            if (value == null || value.Length <= maxLength)
            {
                return value;
            }

            if (maxLength <= 0)
            {
                return string.Empty;
            }

            return value.Substring(0, maxLength - 1) + Ellipsis;
        }
    }
}
