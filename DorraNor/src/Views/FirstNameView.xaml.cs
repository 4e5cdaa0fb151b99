 /*
  * A full-screen sliding panel with a transparent background that rises from the bottom and
  * exposes a bindable ParentContext value, which a binding or code can set.
  */
 using DorraNor.ViewModels;
using SlideOverKit;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstNameView : SlideMenuView
    {
        /// <summary>
        /// One-way bindable property with a null default; OnParentContextPropertyChanged runs after
        /// a new value is stored.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext", typeof(object), typeof(FirstNameView), null, BindingMode.OneWay, propertyChanged: OnParentContextPropertyChanged);

        public FirstNameView()
        {
            InitializeComponent();

            this.HeightRequest = 300;
            this.IsFullScreen = true;
            this.MenuOrientations = MenuOrientation.BottomToTop;
            BackgroundColor = Color.Transparent;
            BackgroundViewColor = Color.Transparent;
            if (Device.RuntimePlatform == Device.Android)
            {
                // Android gets 50 extra units, so the request becomes 350 instead of 300.
                this.HeightRequest += 50;
            }
        }

        public object ParentContext
        {
            get
            {
                return GetValue(ParentContextProperty);
            }
            set
            {
                // Returning on an equal value stops a repeated OnPropertyChanged notification.
                if (object.Equals(ParentContext, value))
                    return;

                SetValue(ParentContextProperty, value);

                OnPropertyChanged(nameof(ParentContext));
            }
        }

        private static void OnParentContextPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            // The stored value already equals newValue, so the setter's Equals check returns at
            // once and nothing recurses; null values are skipped.
            if ((newValue != oldValue) && (newValue != null))
            {
                (bindable as FirstNameView).ParentContext = newValue;
            }
        }
    }
}
