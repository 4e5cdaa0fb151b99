/*
 * A boards page tab drawn from bindable properties: its text, a badge, an unread dot and an
 * underline. One static Refresh rebuilds all four views from the current property values whenever
 * any displayed property changes. The constructor runs it once so that the defaults show. A tap
 * executes Command with AuctionType when CanExecute allows it.
 */
using System.Windows.Input;
using DorraNor.Enums;
using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// One of the three list tabs on the boards page: its text, a badge with a count, a dot for
    /// unread messages and a line under the selected tab. A tap runs Command with AuctionType.
    /// </summary>
    public class TopNavigationButton : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(TopNavigationButton), null, propertyChanged: Refresh);
        /// <summary>
        /// Defaults to Mine. It has no Refresh callback because it is never displayed and is read
        /// only when the tab is tapped.
        /// </summary>
        public static readonly BindableProperty AuctionTypeProperty =
            BindableProperty.Create(nameof(AuctionType), typeof(AuctionType), typeof(TopNavigationButton), AuctionType.Mine);
        public static readonly BindableProperty BadgeCounterProperty =
            BindableProperty.Create(nameof(BadgeCounter), typeof(string), typeof(TopNavigationButton), null, propertyChanged: Refresh);
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TopNavigationButton));
        public static readonly BindableProperty HasUnreadMessagesProperty =
            BindableProperty.Create(nameof(HasUnreadMessages), typeof(bool), typeof(TopNavigationButton), false, propertyChanged: Refresh);
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TopNavigationButton), false, propertyChanged: Refresh);
        public static readonly BindableProperty NotificationVisibleProperty =
            BindableProperty.Create(nameof(NotificationVisible), typeof(bool), typeof(TopNavigationButton), false, propertyChanged: Refresh);

        /// <summary>
        /// The child views are created once. Refresh only changes their text, font and visibility.
        /// </summary>
        private readonly Label _text = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly Label _badge = new Label();
        private readonly BoxView _unread = new BoxView { WidthRequest = 6, HeightRequest = 6 };
        private readonly BoxView _selectedLine = new BoxView { HeightRequest = 2 };

        public TopNavigationButton()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // A null Command, or CanExecute returning false, makes the tap do nothing. The "==
                // true" covers the null case.
                if (Command?.CanExecute(AuctionType) == true)
                    Command.Execute(AuctionType);
            };
            GestureRecognizers.Add(tap);
            Content = new StackLayout
            {
                Spacing = 2,
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Children = { _text, _badge, _unread } },
                    _selectedLine
                }
            };
            // Refresh ignores its old and new values. Called here, it shows the defaults: empty
            // text, no bold, and the badge, dot and underline hidden.
            Refresh(this, null, null);
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public AuctionType AuctionType { get => (AuctionType)GetValue(AuctionTypeProperty); set => SetValue(AuctionTypeProperty, value); }
        public string BadgeCounter { get => (string)GetValue(BadgeCounterProperty); set => SetValue(BadgeCounterProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public bool HasUnreadMessages { get => (bool)GetValue(HasUnreadMessagesProperty); set => SetValue(HasUnreadMessagesProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public bool NotificationVisible { get => (bool)GetValue(NotificationVisibleProperty); set => SetValue(NotificationVisibleProperty, value); }

        /// <summary>
        /// Every view is recomputed whatever property changed, so the views cannot disagree with
        /// the property values.
        /// </summary>
        private static void Refresh(BindableObject bindable, object oldValue, object newValue)
        {
            var button = (TopNavigationButton)bindable;
            button._text.Text = button.Text;
            // A selected tab shows bold text and its underline together.
            button._text.FontAttributes = button.IsSelected ? FontAttributes.Bold : FontAttributes.None;
            button._badge.Text = button.BadgeCounter;
            // The badge needs both conditions. NotificationVisible true with "3" shows it; with ""
            // or null it stays hidden. NotificationVisible false hides it even with "3".
            button._badge.IsVisible = button.NotificationVisible && !string.IsNullOrEmpty(button.BadgeCounter);
            button._unread.IsVisible = button.HasUnreadMessages;
            button._selectedLine.IsVisible = button.IsSelected;
        }
    }
}
