/*
 * A Xamarin.Forms page whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinishedBoardsFilterPage : ContentPage
    {
        public FinishedBoardsFilterPage()
        {
            // Builds the page's controls from that XAML.
            InitializeComponent();
        }
    }
}
