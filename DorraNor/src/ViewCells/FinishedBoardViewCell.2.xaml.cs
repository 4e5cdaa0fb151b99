using DorraNor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.ViewCells
{
    public partial class FinishedBoardViewCell : ViewCell
    {
    }
}
