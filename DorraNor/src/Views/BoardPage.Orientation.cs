/*
 * Swaps the page's Content between a wide and a portrait layout, chosen either from the device
 * orientation or from the size the page is given.
 */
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
	public partial class BoardPage : DorraNor.Views.NoTabBarPage
	{
        private void AdaptPage()
        {
            // Any orientation other than Landscape, including Unknown, falls to the portrait
            // layout.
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
            // Equal sides count as portrait, while a size of 800 by 480 picks the wide layout.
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
