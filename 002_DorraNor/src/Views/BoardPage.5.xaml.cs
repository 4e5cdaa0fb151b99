using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardPage : NoTabBarPage
    {
    }
}
