using Xamarin.Forms;

namespace DorraNor.Views
{
    /// <summary>
    /// A running indicator laid over a page while IsBusy is set; it is hidden otherwise so it
    /// takes no touches.
    /// </summary>
    public class BusyView : ContentView
    {
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(BusyView), false,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var view = (BusyView)bindable;
                    view.IsVisible = (bool)newValue;
                    view._indicator.IsRunning = (bool)newValue;
                });

        private readonly ActivityIndicator _indicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };

        public BusyView()
        {
            IsVisible = false;
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.2);
            Content = _indicator;
        }

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }
    }
}
