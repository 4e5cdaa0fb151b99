namespace Xamarin_Support.Controls
{
    /// <summary>
    /// Where PDFViewer.Uri points.
    /// </summary>
    public enum UriType
    {
        /// <summary>
        /// A document shipped with the app or a local file, e.g. "Terms-Conditions.pdf".
        /// </summary>
        File = 0,

        /// <summary>
        /// An http or https address.
        /// </summary>
        HttpOrHttps = 1
    }
}
