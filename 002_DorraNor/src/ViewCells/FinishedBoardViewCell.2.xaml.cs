using DorraNor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.ViewCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinishedBoardViewCell : ViewCell
    {
    }
}
