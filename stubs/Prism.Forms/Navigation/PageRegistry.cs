// Stand-in for the Prism library, written for this project: the names pages are registered under for navigation.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>Page names to page types, and the view models registered explicitly for views.</summary>
    internal static class PageRegistry
    {
        static readonly object Gate = new object();
        static readonly Dictionary<string, Type> PagesByName = new Dictionary<string, Type>(StringComparer.Ordinal);
        static readonly Dictionary<Type, Type> ViewModelsByView = new Dictionary<Type, Type>();

        /// <summary>Forgets every registration; a new PrismApplication starts from nothing.</summary>
        internal static void Clear()
        {
            lock (Gate)
            {
                PagesByName.Clear();
                ViewModelsByView.Clear();
                PagesByName["NavigationPage"] = typeof(NavigationPage);
            }
        }

        internal static void Register(string name, Type viewType, Type viewModelType)
        {
            lock (Gate)
            {
                PagesByName[name ?? viewType.Name] = viewType;
                if (viewModelType != null)
                {
                    ViewModelsByView[viewType] = viewModelType;
                }
            }
        }

        internal static Type GetPageType(string name)
        {
            lock (Gate)
            {
                if (PagesByName.TryGetValue(name, out var type))
                {
                    return type;
                }
            }

            throw new KeyNotFoundException($"No page is registered for navigation under the name '{name}'.");
        }

        internal static Type GetViewModelType(Type viewType)
        {
            lock (Gate)
            {
                return ViewModelsByView.TryGetValue(viewType, out var type) ? type : null;
            }
        }

        /// <summary>True when the page was registered under the name (or, if its type was not registered, is named so).</summary>
        internal static bool HasName(Page page, string name)
        {
            if (page == null)
            {
                return false;
            }

            lock (Gate)
            {
                if (PagesByName.TryGetValue(name, out var type))
                {
                    return type == page.GetType();
                }

                return !PagesByName.Values.Contains(page.GetType()) && page.GetType().Name == name;
            }
        }
    }
}
