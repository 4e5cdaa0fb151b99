/*
 * Page code-behind, without a tab bar, that loads its XAML layout and makes the backend URL label
 * visible when its handler runs.
 */
using System;
using DorraNor.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : NoTabBarPage
    {
        public ContactUsPage()
        {
            // Builds the XAML-declared elements, so backendUrlLabel exists only after this call.
            InitializeComponent();
        }

        void ShowBackendUrl(object sender, EventArgs e)
        {
            // Nothing here hides the label again, so it stays visible once shown.
            backendUrlLabel.IsVisible = true;
        }
    }
}
