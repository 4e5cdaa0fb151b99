/*
 * Code-behind for a XAML page built on NoTabBarPage; its constructor only loads the compiled
 * layout.
 */
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BidWithProPage : NoTabBarPage
    {
        public BidWithProPage()
		{
			// Named XAML elements stay null until this call builds them, so it must run first.
			InitializeComponent();
		}
	}
}
