/*
 * Popup code-behind that loads its compiled XAML layout and closes the topmost popup when Dismiss
 * runs.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeleteProfilePopup
    {
        public DeleteProfilePopup()
        {
            InitializeComponent();
        }

        private void Dismiss(object sender, EventArgs e)
        {
            // Pops whichever popup is currently topmost on the plugin's stack.
            Navigation.PopPopupAsync();
        }
    }
}
