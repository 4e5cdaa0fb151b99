using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// Image button whose icon is drawn in TintColor.
    /// </summary>
    public class UIImageButton : ImageButton
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(UIImageButton), Color.Default);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
