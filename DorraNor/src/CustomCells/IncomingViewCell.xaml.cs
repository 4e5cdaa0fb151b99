/*
 * Code-behind for a cell whose XAML layout is compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DorraNor.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingViewCell : UICell
    {
        public IncomingViewCell()
        {
            // Builds the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
