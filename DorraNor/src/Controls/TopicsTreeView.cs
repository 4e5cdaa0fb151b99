/*
 * Rebuilds the topics tree as nested stack layouts each time ItemsSource is set: per level a
 * header and an indented body holding its bundles (each a header over a further indented list) and
 * then its own topic rows. Expanding and collapsing works through visibility bindings to
 * IsExpanded, with no rebuild, while taps and clicks go to Run with a command and the item.
 */
using System.Collections.ObjectModel;
using DorraNor.ViewModels;
using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// The topics tree: a tappable header per level, its bundles (each a tappable header over its
    /// topics) and its own topics. A topic row shows its title and price, a switch (named by the
    /// title) that turns it on for topic boards and a buy button while it is not owned.
    /// </summary>
    public class TopicsTreeView : CommandTreeView
    {
        /// <summary>
        /// Only setting a new collection calls AddChildren, so the tree holds the items present in
        /// it at that moment.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(ObservableCollection<Level>), typeof(TopicsTreeView),
                propertyChanged: (bindable, oldValue, newValue) => ((TopicsTreeView)bindable).AddChildren());

        public ObservableCollection<Level> ItemsSource { get => (ObservableCollection<Level>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        void AddChildren()
        {
            // Clearing first lets a new ItemsSource replace the old tree rather than add to it,
            // and a null source leaves the tree empty.
            Children.Clear();
            if (ItemsSource == null)
                return;

            foreach (var level in ItemsSource)
            {
                var body = new StackLayout { Spacing = 1, Padding = new Thickness(20, 0, 0, 0) };
                body.SetBinding(IsVisibleProperty, new Binding(nameof(Level.IsExpanded), source: level));
                // The level header flips IsExpanded itself, and the binding on body then shows or
                // hides the body.
                Children.Add(Header(level.Title, () => level.IsExpanded = !level.IsExpanded));
                Children.Add(body);

                if (level.Bundles != null)
                    foreach (var bundle in level.Bundles)
                    {
                        var topics = new StackLayout { Spacing = 1, Padding = new Thickness(20, 0, 0, 0) };
                        topics.SetBinding(IsVisibleProperty, new Binding(nameof(Bundle.IsExpanded), source: bundle));
                        // A bundle header does not change IsExpanded; it passes the bundle to
                        // BundlePressedCommand, and its topics, indented 20 more than the level
                        // body, show only while Bundle.IsExpanded is true.
                        body.Children.Add(Header(bundle.Title, () => Run(BundlePressedCommand, bundle)));
                        body.Children.Add(topics);
                        foreach (var topic in bundle.Topics)
                            topics.Children.Add(TopicRow(topic));
                    }

                if (level.Topics != null)
                    foreach (var topic in level.Topics)
                        body.Children.Add(TopicRow(topic));
            }
        }

        View Header(string title, System.Action tapped)
        {
            var header = new StackLayout { Padding = new Thickness(20, 12), BackgroundColor = Color.White };
            header.Children.Add(new Label { Text = title, FontAttributes = FontAttributes.Bold });
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => tapped();
            header.GestureRecognizers.Add(tap);
            return header;
        }

        View TopicRow(Topic topic)
        {
            // With the topic as BindingContext, the path-only bindings below resolve against it;
            // title and price are set once and are not bound.
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, BindingContext = topic };
            row.Children.Add(new Label { Text = topic.Title, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center });
            row.Children.Add(new Label { Text = $"{topic.Price} bp", VerticalOptions = LayoutOptions.Center });

            var selection = new Switch { StyleId = topic.Title };
            selection.SetBinding(Switch.IsToggledProperty, nameof(Topic.IsSelected));
            selection.SetBinding(IsVisibleProperty, nameof(Topic.IsPurchased));
            // Toggled is raised on every change of IsToggled, so a new IsSelected arriving through
            // the binding also runs ToggleTopicSelectionCommand.
            selection.Toggled += (s, e) => Run(ToggleTopicSelectionCommand, topic);
            row.Children.Add(selection);

            var buy = new Button { Text = "Buy" };
            buy.SetBinding(IsVisibleProperty, nameof(Topic.IsPurchased), converter: new Converters.InverseBooleanConverter());
            buy.Clicked += (s, e) => Run(BuyTopicCommand, topic);
            row.Children.Add(buy);
            return row;
        }
    }
}
