/*
 * Page whose only behavior is building its XAML-declared content on construction.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ResetPasswordPage : BaseContentPage
	{
		public ResetPasswordPage()
		{
			InitializeComponent();
		}
	}
}
