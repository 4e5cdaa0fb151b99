// Stand-in for the PanCardView (CardsView) library: CardsView, a view that shows one item of its
// ItemsSource at a time, the one at SelectedIndex, built from ItemTemplate. SelectedIndex and
// SelectedItem bind two-way and are kept in step.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using PanCardView.Processors;
using Xamarin.Forms;

namespace PanCardView
{
    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CardsView),
                propertyChanged: (b, o, n) => ((CardsView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CardsView)b).OnSelectedIndexChanged());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CardsView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((CardsView)b).OnSelectedItemChanged());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView),
                propertyChanged: (b, o, n) => ((CardsView)b).ShowSelectedCard(force: true));

        private bool _syncing;
        private object _shownItem;
        private bool _showsAnything;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>Index in ItemsSource of the card shown.</summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>The item of the card shown; setting an item of ItemsSource moves to it.</summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>Builds a card for an item (a DataTemplateSelector is asked per item).</summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        internal List<object> Items()
        {
            var items = new List<object>();
            if (ItemsSource != null)
                foreach (var item in ItemsSource)
                    items.Add(item);
            return items;
        }

        private void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= OnItemsCollectionChanged;
            if (newSource is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += OnItemsCollectionChanged;
            SyncAfterItemsChanged();
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            => SyncAfterItemsChanged();

        // The selected item stays selected while it is still in the list (its index follows it);
        // otherwise the card at the selected index is shown and becomes the selected item.
        private void SyncAfterItemsChanged()
        {
            if (_syncing)
                return;
            _syncing = true;
            try
            {
                var items = Items();
                var itemIndex = SelectedItem == null ? -1 : items.IndexOf(SelectedItem);
                if (itemIndex >= 0)
                    SelectedIndex = itemIndex;
                else if (SelectedIndex >= 0 && SelectedIndex < items.Count)
                    SelectedItem = items[SelectedIndex];
            }
            finally
            {
                _syncing = false;
            }
            ShowSelectedCard(force: false);
        }

        private void OnSelectedIndexChanged()
        {
            if (_syncing)
                return;
            _syncing = true;
            try
            {
                var items = Items();
                if (SelectedIndex >= 0 && SelectedIndex < items.Count)
                    SelectedItem = items[SelectedIndex];
            }
            finally
            {
                _syncing = false;
            }
            ShowSelectedCard(force: false);
        }

        // An item that is not in ItemsSource (null included) leaves the shown card as it is.
        private void OnSelectedItemChanged()
        {
            if (_syncing)
                return;
            _syncing = true;
            try
            {
                var index = SelectedItem == null ? -1 : Items().IndexOf(SelectedItem);
                if (index >= 0)
                    SelectedIndex = index;
            }
            finally
            {
                _syncing = false;
            }
            ShowSelectedCard(force: false);
        }

        private void ShowSelectedCard(bool force)
        {
            var items = Items();
            var inRange = SelectedIndex >= 0 && SelectedIndex < items.Count;
            var item = inRange ? items[SelectedIndex] : null;
            if (!force && _showsAnything == inRange && Equals(_shownItem, item))
                return;

            _shownItem = item;
            _showsAnything = inRange;
            Content = inRange ? CardTemplateProcessor.CreateCard(ItemTemplate, item, this) : null;
        }
    }
}
