using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// List view for the store's plans; SelectionStyle "None" keeps a tapped row from being
    /// highlighted.
    /// </summary>
    public class UIListView : ListView
    {
        public static readonly BindableProperty SelectionStyleProperty =
            BindableProperty.Create(nameof(SelectionStyle), typeof(string), typeof(UIListView), "Default");

        public string SelectionStyle
        {
            get => (string)GetValue(SelectionStyleProperty);
            set => SetValue(SelectionStyleProperty, value);
        }
    }
}
