using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    public partial class BoardPage : NoTabBarPage
    {
    }
}
