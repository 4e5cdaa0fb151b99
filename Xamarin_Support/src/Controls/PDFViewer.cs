using System;
using System.IO;
using Xamarin.Forms;

namespace Xamarin_Support.Controls
{
    /// <summary>
    /// Shows a PDF document. Without a platform renderer it shows one line naming the document,
    /// "PDF: name", or "PDF not found: name" when the file is not there; the document itself is
    /// told by Uri and UriType. A document shipped with the app is a file of the app's Content
    /// folder.
    /// </summary>
    public class PDFViewer : ContentView
    {
        public const string TextPrefix = "PDF: ";

        public const string NotFoundPrefix = "PDF not found: ";

        public const string ContentFolder = "Content";

        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(PDFViewer), null,
                propertyChanged: OnDocumentChanged);

        public static readonly BindableProperty UriTypeProperty =
            BindableProperty.Create(nameof(UriType), typeof(UriType), typeof(PDFViewer), UriType.File,
                propertyChanged: OnDocumentChanged);

        private readonly Label _label;

        public PDFViewer()
        {
            _label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            Content = _label;
        }

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public UriType UriType
        {
            get => (UriType)GetValue(UriTypeProperty);
            set => SetValue(UriTypeProperty, value);
        }

        private static void OnDocumentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var viewer = (PDFViewer)bindable;
            var name = DocumentName(viewer.Uri, viewer.UriType);

            viewer._label.Text = string.IsNullOrEmpty(name) ? string.Empty : (Found(viewer.Uri, viewer.UriType) ? TextPrefix : NotFoundPrefix) + name;
            viewer._label.IsVisible = !string.IsNullOrEmpty(name);
        }

        /// <summary>
        /// Whether the document's file is there: a local name in the app's Content folder, a path
        /// or file address on this device. Web addresses are taken as found.
        /// </summary>
        private static bool Found(string uri, UriType uriType)
        {
            if (uriType == UriType.HttpOrHttps)
            {
                return !System.Uri.TryCreate(uri, UriKind.Absolute, out var address) || !address.IsFile || File.Exists(address.LocalPath);
            }

            return File.Exists(Path.IsPathRooted(uri) ? uri : Path.Combine(AppContext.BaseDirectory, ContentFolder, uri));
        }

        /// <summary>
        /// The file name of the document: the last path segment of an address (without its query),
        /// or the file part of a local name.
        /// </summary>
        private static string DocumentName(string uri, UriType uriType)
        {
            if (string.IsNullOrWhiteSpace(uri))
            {
                return null;
            }

            if (uriType == UriType.HttpOrHttps && System.Uri.TryCreate(uri, UriKind.Absolute, out var address))
            {
                var segment = address.Segments.Length > 0 ? address.Segments[address.Segments.Length - 1].Trim('/') : string.Empty;
                return string.IsNullOrEmpty(segment) ? address.Host : System.Uri.UnescapeDataString(segment);
            }

            var slash = Math.Max(uri.LastIndexOf('/'), uri.LastIndexOf('\\'));
            return slash >= 0 && slash < uri.Length - 1 ? uri.Substring(slash + 1) : uri;
        }
    }
}
