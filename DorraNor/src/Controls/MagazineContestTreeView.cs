/*
 * Builds its children from ItemsSource each time the property is assigned. Each group gets a
 * tappable header, followed by a body that holds one row per contest with its price and a buy
 * button. A header tap runs BundlePressedCommand with the group. A buy tap runs BuyTopicCommand
 * with the contest, through the inherited Run.
 */
using System.Collections.ObjectModel;
using DorraNor.Models.BoardModel;
using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// Magazine contests grouped by event: a tappable header per event over one row per contest
    /// deal set, with its price and a buy button.
    /// </summary>
    public class MagazineContestTreeView : CommandTreeView
    {
        /// <summary>
        /// The rebuild runs only when a new collection is assigned. Adding items to the same
        /// collection does not rebuild, because nothing here listens for CollectionChanged.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(ObservableCollection<GroupMagazineContest>), typeof(MagazineContestTreeView),
                propertyChanged: (bindable, oldValue, newValue) => ((MagazineContestTreeView)bindable).AddChildren());

        public ObservableCollection<GroupMagazineContest> ItemsSource { get => (ObservableCollection<GroupMagazineContest>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        void AddChildren()
        {
            // Clearing first keeps a reassignment from adding the rows twice. A null source leaves
            // the view empty.
            Children.Clear();
            if (ItemsSource == null)
                return;

            foreach (var group in ItemsSource)
            {
                // The body's starting visibility comes from the group's IsExpanded at build time.
                var body = new StackLayout { Spacing = 1, Padding = new Thickness(20, 0, 0, 0), IsVisible = group.IsExpanded };
                var header = new StackLayout { Padding = new Thickness(20, 12), BackgroundColor = Color.White };
                header.Children.Add(new Label { Text = group.Key, FontAttributes = FontAttributes.Bold });
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    // The command runs before IsExpanded is read, so the body shows or hides only
                    // if the command changed IsExpanded.
                    Run(BundlePressedCommand, group);
                    body.IsVisible = group.IsExpanded;
                };
                header.GestureRecognizers.Add(tap);
                Children.Add(header);
                Children.Add(body);

                foreach (var contest in group.Value)
                {
                    var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                    row.Children.Add(new Label { Text = contest.eventrounddescription, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Center });
                    // The price is shown with a "bp" suffix: a price of 5 shows as "5 bp".
                    row.Children.Add(new Label { Text = $"{contest.price} bp", VerticalOptions = LayoutOptions.Center });
                    var buy = new Button { Text = "Buy" };
                    buy.Clicked += (s, e) => Run(BuyTopicCommand, contest);
                    row.Children.Add(buy);
                    body.Children.Add(row);
                }
            }
        }
    }
}
