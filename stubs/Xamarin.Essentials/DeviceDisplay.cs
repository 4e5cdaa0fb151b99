// Stand-in for Xamarin.Essentials DeviceDisplay: the phone stand-in is a phone held upright
// (1080 x 2340 pixels), so its orientation is Portrait.
namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }

        public double Height { get; }

        public DisplayOrientation Orientation => Width > Height ? DisplayOrientation.Landscape : DisplayOrientation.Portrait;
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2340);
    }
}
