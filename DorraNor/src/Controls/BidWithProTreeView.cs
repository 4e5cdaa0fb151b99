/*
 * Renders a vertical list of collapsible cards, one per BidWithPro in ItemsSource. Each card is a
 * tappable header (name, price, fold icon) above a body grid with bio, systems, four stats and two
 * buttons. Setting ItemsSource goes through OnPropertyChanged into AddChildren, which discards all
 * children and rebuilds them from the collection. Each model's IsExpanded holds its expansion
 * state; the header's tap handler flips it and mirrors it into the body's visibility and the icon.
 * The buy button passes its model to BuyTopicCommand, and the more-info button opens the model's
 * landing page URL.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Belnolin.Core.Shared.Models;
using Prism;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraNor.Controls
{
    public class BidWithProTreeView : StackLayout
	{

		/// <summary>
		/// Read once per instance from the application's resources, so Application.Current must
		/// exist and hold this key before the control is constructed.
		/// </summary>
		private Color GreenColor = (Color)Application.Current.Resources["GreenColor"];
        /// <summary>
        /// Only replacing the whole collection rebuilds the view. Nothing subscribes to
        /// CollectionChanged, so adding to or removing from the current ObservableCollection leaves
        /// the rendered cards unchanged.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty
          = BindableProperty.Create(
              propertyName: "ItemsSource",
            returnType: typeof(ObservableCollection<BidWithPro>),
            declaringType: typeof(BidWithProTreeView),
           defaultValue: default(ObservableCollection<BidWithPro>),
           defaultBindingMode: BindingMode.OneWay, propertyChanging: null, propertyChanged: null,
          validateValue: null, coerceValue: null, defaultValueCreator: null);

        public static readonly BindableProperty BuyTopicCommandProperty
          = BindableProperty.Create(
              propertyName: "BuyTopicCommand",
            returnType: typeof(Command),
            declaringType: typeof(BidWithProTreeView),
           defaultValue: default(Command),
           defaultBindingMode: BindingMode.OneWay, propertyChanging: null, propertyChanged: null,
          validateValue: null, coerceValue: null, defaultValueCreator: null);

		public static readonly BindableProperty BundlePressedCommandProperty
		  = BindableProperty.Create(
			  propertyName: "BundlePressedCommand",
			returnType: typeof(Command),
			declaringType: typeof(BidWithProTreeView),
		   defaultValue: default(Command),
		   defaultBindingMode: BindingMode.OneWay, propertyChanging: null, propertyChanged: null,
		  validateValue: null, coerceValue: null, defaultValueCreator: null);

		public static readonly BindableProperty ToggleTopicSelectionCommandProperty
		= BindableProperty.Create(
			propertyName: "ToggleTopicSelectionCommand",
		  returnType: typeof(Command),
		  declaringType: typeof(BidWithProTreeView),
		 defaultValue: default(Command),
		 defaultBindingMode: BindingMode.OneWay, propertyChanging: null, propertyChanged: null,
		validateValue: null, coerceValue: null, defaultValueCreator: null);

		public INavigationService navigationService;

		public BidWithProTreeView()
        {
            SetViewProperties();
        }

        public ObservableCollection<BidWithPro> ItemsSource {
            get { return (ObservableCollection<BidWithPro>)GetValue(ItemsSourceProperty); }
            set {
                if (Equals(ItemsSource, value)) {
                    return;
                }
                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged(nameof(ItemsSource));
            }
        }

        public Command BuyTopicCommand
        {
            get { return (Command)GetValue(BuyTopicCommandProperty); }
            set
            {
                if (Equals(BuyTopicCommand, value))
                {
                    return;
                }
                SetValue(BuyTopicCommandProperty, value);
                OnPropertyChanged(nameof(BuyTopicCommand));
            }
        }
		public Command BundlePressedCommand
		{
			get { return (Command)GetValue(BundlePressedCommandProperty); }
			set
			{
				if (Equals(BundlePressedCommand, value))
				{
					return;
				}
				SetValue(BundlePressedCommandProperty, value);
				OnPropertyChanged(nameof(BundlePressedCommand));
			}
		}

		public Command ToggleTopicSelectionCommand
		{
			get { return (Command)GetValue(ToggleTopicSelectionCommandProperty); }
			set
			{
				if (Equals(ToggleTopicSelectionCommand, value))
				{
					return;
				}
				SetValue(ToggleTopicSelectionCommandProperty, value);
				OnPropertyChanged(nameof(ToggleTopicSelectionCommand));
			}
		}

		/// <summary>
		/// BindableObject.SetValue also raises this, so binding updates to ItemsSource rebuild the
		/// children, not just direct assignments through the CLR setter.
		/// </summary>
		protected override void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "ItemsSource") {
                AddChildren();
            }
        }

        void SetViewProperties()
        {
            Orientation = StackOrientation.Vertical;
            Spacing = 0;
        }
     
        /// <summary>
        /// Children always alternate header, body, header, body. Each tap handler captures its own
        /// header, body and model through the loop's per-iteration variables.
        /// </summary>
        void AddChildren()
        {
            // A null ItemsSource returns early without clearing, so the cards built earlier stay
            // on screen.
            if (ItemsSource != null)
            {
                Children.Clear();
                foreach (var pro in ItemsSource)
                {
                    var proView = CreateProHeaderView(pro);
                    Children.Add(proView);
                    // Starts shown or hidden from the model's stored IsExpanded, so items that are
                    // already expanded render open after a rebuild.
                    var proChildren = new StackLayout { Spacing = 1, IsVisible = pro.IsExpanded };
                    Children.Add(proChildren);
                    var tgr = new TapGestureRecognizer();
                    tgr.Tapped += (s, e) => {
                        // The state is flipped on the model itself, so it survives a later rebuild
                        // from the same collection.
                        pro.IsExpanded = !pro.IsExpanded;
                        proChildren.IsVisible = pro.IsExpanded;
                        // The header holds exactly one Image, the fold icon added in
                        // CreateProHeaderView, so First finds it. Adding another Image earlier in
                        // the header would make this swap the wrong control.
                        var btnExpand = (Image)proView.Children.First(x => x.GetType() == typeof(Image));
                        btnExpand.Source = pro.IsExpanded ? "icon_fold" : "icon_unfold";
                    };
                    proView.GestureRecognizers.Add(tgr);
                    var proContent = CreateProView(pro);
                    proChildren.Children.Add(proContent);
                }
            }
        }
        StackLayout CreateProHeaderView(BidWithPro pro){
            var proHeaderView = new StackLayout();
            proHeaderView.Margin = new Thickness(0,10,0,0);
            proHeaderView.Padding = new Thickness(20,12,20,12);
            proHeaderView.Orientation = StackOrientation.Horizontal;
            proHeaderView.BackgroundColor = Color.White;
            var lblName = new Label
            {
				Text = $"{pro.FirstName} {pro.LastName}",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)Application.Current.Resources["ExtraBoldLabelStyle"],
				TextColor = GreenColor
			};
            proHeaderView.Children.Add(lblName);
            var btnExpand = new Image { Source = pro.IsExpanded ? "icon_fold" : "icon_unfold" };                        
			var lblPrice = new Label
			{               
				Margin = new Thickness(0, 0, 6, 0),
				TextColor = GreenColor,
				Text = $"{pro.PricePerBoard} bp/board"
            };
			// Added in the order name, price, icon. The name label's FillAndExpand pushes the
			// price and icon to the right edge.
			proHeaderView.Children.Add(lblPrice);
			proHeaderView.Children.Add(btnExpand);
            return proHeaderView;
        }
		/// <summary>
		/// Shared look for the two footer buttons: fixed 150 width, 12-point text and no padding.
		/// The style is read with as, so a resource that is not a Style leaves Style null instead
		/// of throwing.
		/// </summary>
		Button RenderButton(string title)
		{
			var button = new Button()
			{
				Text = title,
				FontSize = 12,
				Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(0,3,0,0),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150,
				Style = Application.Current.Resources["SemiBoldButtonStyle"] as Style
			};
			return button;
		}
		/// <summary>
		/// Gray, left-column text capped at three lines, used for the bio and systems fields.
		/// </summary>
		Label GetLeftLabel(string labelText) {
			return new Label()
            {
                Text = labelText,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                TextColor = (Color)Application.Current.Resources["GrayColor"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                MaxLines = 3
            };
		}

		/// <summary>
		/// Five fixed rows, 20 points each for rows 0 to 3 and 30 for the button row. The columns
		/// split at a 1.8 to 1.2 star ratio, which gives 60% and 40% of the width.
		/// </summary>
		Grid CreateProView(BidWithPro pro)
		{
			var grid = new Grid()
			{
				Margin = new Thickness(26, 10, 6, 0)
			};
			grid.RowDefinitions.Add(new RowDefinition { Height = 20 });
			grid.RowDefinitions.Add(new RowDefinition { Height = 20 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 20 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 20 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 30 });

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.8, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.2, GridUnitType.Star) });

            Label lblShortBio = GetLeftLabel(pro.ShortBio);
            Label lblSystems = GetLeftLabel(pro.Systems);
            Button btnBuy = RenderButton($"BID WITH {pro.FirstName}");
            // Passes the model as the command parameter. If no command is bound, the
            // null-conditional makes the tap do nothing.
            btnBuy.Clicked += (s, e) => BuyTopicCommand?.Execute(pro);
            Button btnMoreInfo = RenderButton($"MORE INFO ON {pro.FirstName}");
            btnMoreInfo.Margin = new Thickness(20,3,10,0);
            // Opens the model's LandingPageURL through Xamarin.Essentials' Launcher, outside the
            // app.
            btnMoreInfo.Clicked += async (s, e) => {
                await Launcher.OpenAsync(pro.LandingPageURL);
            };
            // Age in whole years, measured from the local current time. For example, 10,000
            // elapsed days gives 10000 / 365.25 ≈ 27.38, which the int cast truncates to 27; the
            // divisor 365.25 averages in leap years.
            var dob = System.DateTime.Now.Subtract(pro.DateOfBirth);
            int age = (int)(dob.TotalDays / 365.25);
            var lblCountry = SpannedText("Nationality:", $"  {pro.IsoCode}");
            var lblAge = SpannedText("Age: ", $"  {age}");
            var lblReviewRate = SpannedText("Review rate: ", $"  {pro.ReviewRate}");
            var lblResRate = SpannedText("Response rate: ", $"  {pro.ResponseRate}");
			// Left column: the bio spans rows 0 and 1, and the systems text spans rows 2 and 3.
			// The right column holds one caption/value pair in each of rows 0 to 3. Row 4 puts
			// More info on the left and Bid on the right.
			grid.Children.Add(lblShortBio, 0, 0);
            Grid.SetRowSpan(lblShortBio, 2);
			grid.Children.Add(lblSystems, 0, 2);
            Grid.SetRowSpan(lblSystems, 2);
            grid.Children.Add(lblCountry, 1, 0);
            grid.Children.Add(lblAge, 1, 1);
            grid.Children.Add(lblReviewRate, 1, 2);
            grid.Children.Add(lblResRate, 1, 3);
            grid.Children.Add(btnMoreInfo, 0, 4);
            grid.Children.Add(btnBuy, 1, 4);
			return grid;
		}
        /// <summary>
        /// Builds a one-row caption/value pair. The caption is green and right-aligned in the wider
        /// 1.9 star column, and the value is black and left-aligned in the 1.1 star column. This
        /// way captions of different lengths line up on their right edge beside their values.
        /// </summary>
        Grid SpannedText(string first,string second) {
            var lblFirst = new Label
            {
                Text = first,
                TextColor = GreenColor,
                HorizontalOptions = LayoutOptions.End
            };
            var lblSecond = new Label
            {
                Text = second,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid layout = new Grid();
            layout.RowDefinitions.Add(new RowDefinition { Height = 26 });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.9, GridUnitType.Star) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.1, GridUnitType.Star) });
            layout.Children.Add(lblFirst, 0, 0);
            layout.Children.Add(lblSecond,1,0);

            return layout;
        }
    }
}
