/*
 * Shows a document in the page's viewer control: when Prism navigates here with a "file"
 * parameter, that value is handed to the viewer as an http or https address.
 */
using System;
using DorraNor.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin_Support.Controls;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PdfPage : NoTabBarPage, INavigationAware
    {
        public PdfPage()
        {
            InitializeComponent();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without a "file" key the viewer is left unchanged.
            if (parameters.ContainsKey("file"))
            {
                // The direct cast throws InvalidCastException if the value is not a string.
                string file = (string)parameters["file"];
                viewer.UriType = UriType.HttpOrHttps;
                viewer.Uri = file;
            }
        }
    }
}
