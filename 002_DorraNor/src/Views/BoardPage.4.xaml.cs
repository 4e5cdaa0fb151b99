using DorraNor.Converters;
using DorraNor.ViewModels;
using Prism.Services.Dialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace DorraNor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BoardPage : DorraNor.Views.NoTabBarPage
	{
		public BoardPage ()
		{
			InitializeComponent ();
            // Picks a layout from the device orientation before any size is known, so the page has
            // content on first display; OnSizeAllocated then replaces it from the actual size.
            AdaptPage();
        }

        private void AdaptPage()
        {
            if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
            {
                Content = pageWideContent;
            }
            else
            {
                Content = pagePortraitContent;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Equal width and height, including the initial zero size, selects the portrait
            // layout.
            if (width > height)
            {
                Content = pageWideContent;
            }
            else
            {
                Content = pagePortraitContent;
            }
        }
    }
}
