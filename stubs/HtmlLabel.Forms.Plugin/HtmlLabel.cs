// Stand-in for the HtmlLabel.Forms.Plugin library: HtmlLabel, a Label whose Text holds HTML. A
// text-only screen shows PlainText, the same text with the tags taken out and entities decoded.
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
        private static readonly BindablePropertyKey PlainTextPropertyKey =
            BindableProperty.CreateReadOnly(nameof(PlainText), typeof(string), typeof(HtmlLabel), null);

        public static readonly BindableProperty PlainTextProperty = PlainTextPropertyKey.BindableProperty;

        /// <summary>Text without its HTML: line breaks for br, paragraphs, headings and list items.</summary>
        public string PlainText => (string)GetValue(PlainTextProperty);

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == TextProperty.PropertyName)
                SetValue(PlainTextPropertyKey, ToPlainText(Text));
        }

        private static readonly Regex Comments = new Regex("<!--.*?-->", RegexOptions.Singleline);
        private static readonly Regex Whitespace = new Regex(@"\s+");
        private static readonly Regex LineBreak = new Regex(@"<br\s*/?>", RegexOptions.IgnoreCase);
        private static readonly Regex ListItem = new Regex(@"<li\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Block = new Regex(@"</?(p|div|h[1-6]|ul|ol|table|tr)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex AnyTag = new Regex(@"<[^>]*>");
        private static readonly Regex SpacesAroundNewline = new Regex(@"[ \t\u00A0]*\n[ \t\u00A0]*");
        private static readonly Regex ManyNewlines = new Regex(@"\n{3,}");

        /// <summary>
        /// Turns HTML into text: source whitespace counts as one space, br starts a new line,
        /// p/div/headings/lists/tables stand on their own lines, li becomes a "• " line, other tags
        /// are dropped, entities are decoded, and at most one blank line is kept in a row.
        /// </summary>
        private static string ToPlainText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return html;

            var text = Comments.Replace(html, string.Empty);
            text = Whitespace.Replace(text, " ");
            text = LineBreak.Replace(text, "\n");
            text = ListItem.Replace(text, "\n• ");
            text = Block.Replace(text, "\n");
            text = AnyTag.Replace(text, string.Empty);
            text = WebUtility.HtmlDecode(text);
            text = SpacesAroundNewline.Replace(text, "\n");
            text = ManyNewlines.Replace(text, "\n\n");
            return text.Trim();
        }
    }
}
