// Stand-in for the SlideOverKit library: SlideMenuView, a panel that slides over a page from one
// edge. Here it is a ContentView carrying the settings the app gives it; whoever hosts it lays it
// out from them.
using Xamarin.Forms;

namespace SlideOverKit
{
    /// <summary>The edge a slide menu comes in from and the way it moves.</summary>
    public enum MenuOrientation
    {
        BottomToTop
    }

    public class SlideMenuView : ContentView
    {
        public static readonly BindableProperty IsFullScreenProperty =
            BindableProperty.Create(nameof(IsFullScreen), typeof(bool), typeof(SlideMenuView), false);

        public static readonly BindableProperty MenuOrientationsProperty =
            BindableProperty.Create(nameof(MenuOrientations), typeof(MenuOrientation), typeof(SlideMenuView), MenuOrientation.BottomToTop);

        public static readonly BindableProperty BackgroundViewColorProperty =
            BindableProperty.Create(nameof(BackgroundViewColor), typeof(Color), typeof(SlideMenuView), Color.Default);

        /// <summary>When true the panel spans the whole width (or height) of the page it slides over.</summary>
        public bool IsFullScreen
        {
            get => (bool)GetValue(IsFullScreenProperty);
            set => SetValue(IsFullScreenProperty, value);
        }

        /// <summary>The edge the panel slides in from.</summary>
        public MenuOrientation MenuOrientations
        {
            get => (MenuOrientation)GetValue(MenuOrientationsProperty);
            set => SetValue(MenuOrientationsProperty, value);
        }

        /// <summary>Colour laid over the page behind the panel while it is shown.</summary>
        public Color BackgroundViewColor
        {
            get => (Color)GetValue(BackgroundViewColorProperty);
            set => SetValue(BackgroundViewColorProperty, value);
        }
    }
}
