using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// A seat letter (N, E, S, W) in a small frame, marking the dealer or the declarer.
    /// </summary>
    public class DealerIndicator : Frame
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(DealerIndicator), null,
                propertyChanged: (bindable, oldValue, newValue) => ((DealerIndicator)bindable)._label.Text = (string)newValue);

        private readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        public DealerIndicator()
        {
            Padding = new Thickness(4, 0);
            HasShadow = false;
            VerticalOptions = LayoutOptions.Center;
            Content = _label;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }
    }
}
