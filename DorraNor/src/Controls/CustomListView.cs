/*
 * Extends ListView with infinite scrolling: when the row for the final item of an IList source
 * appears, LoadMoreCommand runs so the bound view model can append more items. Both constructors
 * hook the same ItemAppearing handler. Exceptions from that check are reported to App Center
 * instead of propagating.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Microsoft.AppCenter.Crashes;
using System.Collections;
using System.Collections.Generic;

namespace DorraNor.Controls
{
    public class CustomListView : ListView
    {
        public static readonly BindableProperty LoadMoreCommandProperty
          = BindableProperty.Create(
              propertyName: "LoadMoreCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(CustomListView),
           defaultValue: default(ICommand),
           defaultBindingMode: BindingMode.OneWay, propertyChanging: null, propertyChanged: null,
          validateValue: null, coerceValue: null, defaultValueCreator: null);

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set
            {
                if (Equals(LoadMoreCommand, value))
                {
                    return;
                }
                SetValue(LoadMoreCommandProperty, value);
                OnPropertyChanged(nameof(LoadMoreCommand));
            }
        }

        public CustomListView() : base()
        {
            this.ItemAppearing += InfiniteListView_ItemAppearing;
        }
        /// <summary>
        /// Only iOS honours the requested caching strategy; every other platform gets RetainElement
        /// whatever the argument.
        /// </summary>
        public CustomListView(ListViewCachingStrategy cachingStrategy) : base(Device.RuntimePlatform == Device.iOS ? cachingStrategy : ListViewCachingStrategy.RetainElement)
        {
            this.ItemAppearing += InfiniteListView_ItemAppearing;
        }

        void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var list = this.ItemsSource as IList;
            if (list != null)
            {
                try
                {
                    // Compares by reference against the current last element. An empty list makes
                    // this index -1, which throws for ordinary list types and lands in the catch
                    // below.
                    if (e.Item == list[list.Count - 1])
                    {
                        // Runs with a null parameter, and only when CanExecute(null) allows it, so
                        // a view model can block repeat loads while one is in progress.
                        if (this.LoadMoreCommand != null && this.LoadMoreCommand.CanExecute(null))
                            this.LoadMoreCommand.Execute(null);
                    }
                }
                catch (Exception exc)
                {
                    // Records the list size and the appearing item's index alongside the
                    // exception, then lets scrolling continue.
                    Crashes.TrackError(exc,
                     new Dictionary<string, string>
                     {
                         { "Items count", list.Count.ToString() },
                         { "ItemVisibilityEventArgs.ItemIndex", e?.ItemIndex.ToString() }
                     });
                }
            }
        }
    }
}
