/*
 * Extends ViewCell with a bindable SelectionStyle property that defaults to
 * Controls.SelectionStyle.Default and binds one way, so any derived cell can carry a selection
 * style from XAML or bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using DorraNor.Controls;

namespace DorraNor.CustomCells
{
	public class UICell : ViewCell
	{
        public static readonly BindableProperty SelectionStyleProperty =
		   BindableProperty.Create(
			   "SelectionStyle",
			   typeof(SelectionStyle),
			   typeof(UICell),
			   Controls.SelectionStyle.Default, BindingMode.OneWay);

        public SelectionStyle SelectionStyle
        {
            get { return (SelectionStyle)GetValue(SelectionStyleProperty); }
            set
            {
                // Assigning the current value returns early, so nothing is stored and no change
                // notification is sent.
                if (SelectionStyle == value)
                    return;
                SetValue(SelectionStyleProperty, value);
                OnPropertyChanged(nameof(SelectionStyle));
            }
        }
    }
}
