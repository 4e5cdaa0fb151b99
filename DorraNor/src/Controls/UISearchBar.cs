using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// Search bar whose magnifier icon is drawn in IconColor.
    /// </summary>
    public class UISearchBar : SearchBar
    {
        public static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(UISearchBar), Color.Default);

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }
    }
}
