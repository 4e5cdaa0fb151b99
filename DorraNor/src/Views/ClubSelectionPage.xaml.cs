/*
 * Code-behind for a compiled-XAML page built on BaseContentPage; its constructor only loads the
 * markup.
 */
using DorraNor.Controls;
using DorraNor.CustomCells;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin_Support.Behaviors;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClubSelectionPage : BaseContentPage
    {
        public ClubSelectionPage()
        {
            // Builds the XAML-defined layout; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
