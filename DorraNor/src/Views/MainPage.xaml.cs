/*
 * Tabbed root page that adds a bindable bool, TabBarHidden, which defaults to false and binds
 * one-way.
 */
using DorraNor.Effects;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace DorraNor.Views
{
    public partial class MainPage : Xamarin.Forms.TabbedPage
    {
        public static readonly BindableProperty TabBarHiddenProperty =
         BindableProperty.Create(
             "TabBarHidden",
             typeof(bool),
             typeof(MainPage),
             false,
             defaultBindingMode: BindingMode.OneWay);



        public bool TabBarHidden
        {
            get { return (bool)GetValue(TabBarHiddenProperty); }
            set
            {
                // Returning on an unchanged value keeps OnPropertyChanged from firing when a
                // binding resends the same bool.
                if (TabBarHidden == value)
                    return;

                SetValue(TabBarHiddenProperty, value);
                OnPropertyChanged();
            }
        }

        public MainPage()
        {
            // Loads the page's XAML and its tabs, so it must run before the page is shown.
            InitializeComponent();
        }
    }
}
