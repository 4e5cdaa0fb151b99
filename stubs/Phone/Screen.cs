// The phone stand-in: the screen as text. It walks the visible element tree of the page on screen
// and of the popups above it, prints what a person would see, and finds the element a typed
// touch names (x:Name, placeholder or visible text).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using LabelHtml.Forms.Plugin.Abstractions;
using Prism.Common;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>One thing on the screen that can be shown, typed into or tapped.</summary>
    public sealed class ScreenItem
    {
        public Element Element;
        public string Kind;
        public string Line;
        public int Depth;
        public List<string> Names = new List<string>();
        public List<string> Texts = new List<string>();
        public Action Tap;
        public Action<string> Type;
    }

    public static class Screen
    {
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> CollectionContents =
            new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        public static Page TopPage() => PageUtilities.GetTopPage();

        /// <summary>The innermost page shown: through navigation pages and tabs.</summary>
        public static Page Current(Page page) => PageUtilities.GetCurrentPage(page);

        static string Name(Page page)
        {
            var name = page.GetType().Name;
            return string.IsNullOrEmpty(page.Title) ? name : $"{name} \"{page.Title}\"";
        }

        static string Describe(Page page)
        {
            switch (page)
            {
                case NavigationPage nav:
                    return "NavigationPage[" + string.Join(" > ", nav.Navigation.NavigationStack.Select(Describe)) + "]";
                case TabbedPage tabs:
                    return tabs.GetType().Name + "{" + string.Join(" | ", tabs.Children.Select(c => c == tabs.CurrentPage ? "*" + Describe(c) + "*" : Describe(c))) + "}";
                case FlyoutPage flyout:
                    return $"{flyout.GetType().Name}(flyout{(flyout.IsPresented ? " open" : "")}: {(flyout.Flyout == null ? "-" : Describe(flyout.Flyout))}; detail: {(flyout.Detail == null ? "-" : Describe(flyout.Detail))})";
                default:
                    return Name(page);
            }
        }

        /// <summary>The items of the layer that takes touches: the top popup, else the page on screen.</summary>
        public static List<ScreenItem> TouchLayer()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
                return Collect(popups[popups.Count - 1]);
            var top = TopPage();
            if (top == null)
                return new List<ScreenItem>();
            var items = PageItems(top);
            items.AddRange(TitleView(Current(top)));
            items.AddRange(Collect(Current(top)));
            return items;
        }

        /// <summary>Tabs and toolbar items of the pages on screen.</summary>
        static List<ScreenItem> PageItems(Page top)
        {
            var items = new List<ScreenItem>();
            foreach (var page in PageUtilities.GetCurrentChain(top))
            {
                if (page is TabbedPage tabs)
                {
                    foreach (var child in tabs.Children)
                    {
                        var tab = child;
                        var item = new ScreenItem
                        {
                            Element = tab,
                            Kind = "tab",
                            Line = $"tab [{tab.Title}]{(tab == tabs.CurrentPage ? " (current)" : "")}",
                            Tap = () => tabs.CurrentPage = tab
                        };
                        item.Texts.Add(tab.Title);
                        item.Names.Add(tab.StyleId);
                        items.Add(item);
                    }
                }
            }
            foreach (var page in PageUtilities.GetCurrentChain(top).Where(p => p.ToolbarItems.Count > 0))
            {
                foreach (var toolbarItem in page.ToolbarItems)
                {
                    var ti = toolbarItem;
                    var item = new ScreenItem
                    {
                        Element = ti,
                        Kind = "toolbar",
                        Line = $"toolbar [{(string.IsNullOrEmpty(ti.Text) ? ti.IconImageSource?.ToString() : ti.Text)}]{(ti.IsEnabled ? "" : " (disabled)")}",
                        Tap = () => ((IMenuItemController)ti).Activate()
                    };
                    item.Texts.Add(ti.Text);
                    // An item without text shows its icon, as an image button does.
                    item.Texts.Add(ti.IconImageSource?.ToString());
                    item.Names.Add(ti.StyleId);
                    items.Add(item);
                }
            }
            return items;
        }

        public static string Render()
        {
            PlatformEnabled.MarkAll();
            var text = new StringBuilder();
            void Line(string s) => text.AppendLine(s);
            var main = Application.Current?.MainPage;
            Line("==================== screen ====================");
            if (main == null)
            {
                Line("(no page)");
            }
            else
            {
                Line("pages: " + Describe(main));
                foreach (var modal in main.Navigation.ModalStack)
                    Line("modal: " + Describe(modal));
                var top = TopPage();
                var current = Current(top);
                Line("title: " + (current.Title ?? ""));
                Line($"--- {current.GetType().Name}");
                foreach (var item in PageItems(top))
                    Line("  " + item.Line);
                foreach (var item in TitleView(current))
                    Line(new string(' ', 2 + 2 * item.Depth) + item.Line);
                foreach (var item in Collect(current))
                    Line(new string(' ', 2 + 2 * item.Depth) + item.Line);
            }
            foreach (var popup in PopupNavigation.Instance.PopupStack)
            {
                Line($"=== popup {popup.GetType().Name}" + (string.IsNullOrEmpty(popup.Title) ? "" : $" \"{popup.Title}\""));
                foreach (var item in Collect(popup))
                    Line(new string(' ', 2 + 2 * item.Depth) + item.Line);
            }
            Dialogs.Print(Line);
            Line("================================================");
            return text.ToString();
        }

        /// <summary>What the page puts in the navigation bar in place of its title.</summary>
        static List<ScreenItem> TitleView(Page page) =>
            NavigationPage.GetTitleView(page) is View titleView ? Collect(titleView) : new List<ScreenItem>();

        public static List<ScreenItem> Collect(Element root)
        {
            var items = new List<ScreenItem>();
            Walk(root, items, 0, null);
            return items;
        }

        static string Q(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";

        static string NameOf(Element e) => string.IsNullOrEmpty(e.StyleId) ? "" : $" #{e.StyleId}";

        public static string LabelText(Label label)
        {
            if (label is HtmlLabel html)
                return html.PlainText ?? "";
            if (label.FormattedText != null && label.FormattedText.Spans.Count > 0)
                return string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            return label.Text ?? "";
        }

        static Action TapAction(View view)
        {
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps.Count == 0)
                return null;
            // A disabled view throws InvalidOperationException here, while a device would simply
            // ignore the touch.
            return () =>
            {
                // As on a phone, a disabled view takes no touches.
                if (!view.IsEnabled) throw new InvalidOperationException($"the {view.GetType().Name} is disabled");
                foreach (var tap in taps)
                    tap.SendTapped(view);
            };
        }

        static void Walk(Element element, List<ScreenItem> items, int depth, Action inheritedTap)
        {
            // Only IsVisible hides an element. One with zero opacity, zero size, scrolled out of
            // view or covered by another is still listed, although a person would not see it on a
            // device.
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            var own = element is View v ? TapAction(v) : null;
            ScreenItem item = null;
            var tappable = own != null;
            switch (element)
            {
                case MR.Gestures.Label mr:
                    item = new ScreenItem { Kind = "label", Line = $"label{NameOf(mr)} {Q(LabelText(mr))} [tap]" };
                    item.Texts.Add(LabelText(mr));
                    var upOrTap = own;
                    own = () => { if (!mr.RaiseUp()) upOrTap?.Invoke(); };
                    break;
                case Label label:
                    var labelText = LabelText(label);
                    if (string.IsNullOrWhiteSpace(labelText) && !tappable)
                        break;
                    item = new ScreenItem { Kind = "label", Line = $"label{NameOf(label)} {Q(labelText)}{(tappable ? " [tap]" : "")}" };
                    item.Texts.Add(labelText);
                    break;
                case Entry entry:
                    item = new ScreenItem
                    {
                        Kind = "entry",
                        Line = $"entry{NameOf(entry)} ({entry.Placeholder}): {Q(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text)}{(entry.IsEnabled ? "" : " (disabled)")}",
                        Type = t => entry.Text = t
                    };
                    item.Texts.Add(entry.Placeholder);
                    if (!entry.IsPassword) item.Texts.Add(entry.Text);
                    break;
                case Editor editor:
                    item = new ScreenItem
                    {
                        Kind = "editor",
                        Line = $"editor{NameOf(editor)} ({editor.Placeholder}): {Q(editor.Text)}",
                        Type = t => editor.Text = t
                    };
                    item.Texts.Add(editor.Placeholder);
                    item.Texts.Add(editor.Text);
                    break;
                case SearchBar search:
                    item = new ScreenItem
                    {
                        Kind = "searchbar",
                        Line = $"searchbar{NameOf(search)} ({search.Placeholder}): {Q(search.Text)}",
                        Type = t => search.Text = t
                    };
                    item.Texts.Add(search.Placeholder);
                    item.Texts.Add(search.Text);
                    break;
                case Button button:
                    item = new ScreenItem
                    {
                        Kind = "button",
                        Line = $"button{NameOf(button)} [{button.Text}]{(button.IsEnabled ? "" : " (disabled)")}",
                    };
                    own = () =>
                    {
                        // Tapping a disabled button throws here. On a device, the touch is simply
                        // ignored.
                        if (!button.IsEnabled) throw new InvalidOperationException($"button [{button.Text}] is disabled");
                        button.SendClicked();
                    };
                    item.Texts.Add(button.Text);
                    break;
                case ImageButton imageButton:
                    item = new ScreenItem
                    {
                        Kind = "imagebutton",
                        Line = $"imagebutton{NameOf(imageButton)} {imageButton.Source}{(imageButton.IsEnabled ? "" : " (disabled)")}",
                    };
                    // There is no IsEnabled check, so a disabled image button is still clicked,
                    // unlike on a device.
                    own = () => imageButton.SendClicked();
                    item.Texts.Add(imageButton.Source?.ToString());
                    break;
                case Switch sw:
                    item = new ScreenItem { Kind = "switch", Line = $"switch{NameOf(sw)} {(sw.IsToggled ? "on" : "off")}" };
                    // This toggles even when the switch is disabled, which a device would not
                    // allow. The checkbox below does the same.
                    own = () => sw.IsToggled = !sw.IsToggled;
                    break;
                case CheckBox box:
                    item = new ScreenItem { Kind = "checkbox", Line = $"checkbox{NameOf(box)} {(box.IsChecked ? "[x]" : "[ ]")}" };
                    own = () => box.IsChecked = !box.IsChecked;
                    break;
                case DatePicker date:
                    var format = string.IsNullOrEmpty(date.Format) ? "d" : date.Format;
                    // The date is formatted with the invariant culture, while a device shows it in
                    // the phone's own culture, so the order of day and month, and their names, can
                    // differ from what a phone prints.
                    var day = date.Date.ToString(format, CultureInfo.InvariantCulture);
                    item = new ScreenItem
                    {
                        Kind = "datepicker",
                        Line = $"datepicker{NameOf(date)}: {Q(day)}",
                        Type = t => date.Date = DateTime.ParseExact(t, format, CultureInfo.InvariantCulture)
                    };
                    item.Texts.Add(day);
                    break;
                case Picker picker:
                    var shown = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                    item = new ScreenItem
                    {
                        Kind = "picker",
                        Line = $"picker{NameOf(picker)} ({picker.Title}): {Q(shown)} of {string.Join(" | ", picker.Items)}",
                        Type = t =>
                        {
                            // The value is chosen by its text, with case ignored, rather than from
                            // the list a device pops up. The choice still goes through
                            // SelectedIndex.
                            var index = picker.Items.ToList().FindIndex(i => string.Equals(i, t, StringComparison.OrdinalIgnoreCase));
                            if (index < 0) throw new InvalidOperationException($"the picker has no item \"{t}\"");
                            picker.SelectedIndex = index;
                        }
                    };
                    item.Texts.Add(picker.Title);
                    item.Texts.Add(shown);
                    break;
                case Image image when tappable:
                    item = new ScreenItem { Kind = "image", Line = $"image{NameOf(image)} {image.Source} [tap]" };
                    item.Texts.Add(image.Source?.ToString());
                    break;
                case View view when tappable:
                    item = new ScreenItem { Kind = "tappable", Line = $"tappable {view.GetType().Name}{NameOf(view)} [tap]{(view.IsEnabled ? "" : " (disabled)")}" };
                    break;
            }

            var tapHere = own ?? inheritedTap;
            if (item != null)
            {
                item.Element = element;
                item.Depth = depth;
                item.Names.Add(element.StyleId);
                item.Tap = tapHere;
                items.Add(item);
            }
            var childDepth = item != null && item.Kind == "tappable" ? depth + 1 : depth;

            switch (element)
            {
                case ListView list:
                    WalkListView(list, items, childDepth);
                    return;
                case CollectionView collection:
                    WalkCollectionView(collection, items, childDepth);
                    return;
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                if (child is Page)
                    continue;
                Walk(child, items, childDepth, tapHere);
            }
        }

        static void AddRow(List<ScreenItem> items, int depth, string header, Element content, object data, Action tap)
        {
            var row = new ScreenItem { Kind = "item", Depth = depth, Line = header, Tap = tap, Element = content };
            items.Add(row);
            var before = items.Count;
            if (content != null)
                Walk(content, items, depth + 1, tap);
            else
                items.Add(new ScreenItem { Kind = "label", Depth = depth + 1, Line = Q(data?.ToString()), Texts = { data?.ToString() }, Tap = tap });
            row.Texts.AddRange(items.Skip(before).SelectMany(i => i.Texts));
        }

        static void WalkListView(ListView list, List<ScreenItem> items, int depth)
        {
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.Header is View header) Walk(header, items, depth, null);
            else if (list.Header != null) items.Add(new ScreenItem { Kind = "label", Depth = depth, Line = Q(list.Header.ToString()) });
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    if (templated[g] is ViewCell { View: not null } headerCell)
                    {
                        // A group header template is drawn like a row, its taps included.
                        items.Add(new ScreenItem { Kind = "group", Depth = depth, Line = "group:" });
                        Walk(headerCell.View, items, depth + 1, null);
                    }
                    else
                        items.Add(new ScreenItem { Kind = "group", Depth = depth, Line = "group " + Q(CellText(templated[g])) });
                    for (var i = 0; i < group.Count; i++)
                        AddCell(list, items, depth + 1, group[i], g, i);
                }
            }
            else
            {
                // Every row of the list is built and listed, not only the rows in view, unlike a
                // device, which draws only the visible rows.
                for (var i = 0; i < templated.Count; i++)
                    AddCell(list, items, depth, templated[i], -1, i);
            }
            if (list.Footer is View footer) Walk(footer, items, depth, null);
        }

        static string CellText(Cell cell) => cell switch
        {
            TextCell text => string.IsNullOrEmpty(text.Detail) ? text.Text : text.Text + " / " + text.Detail,
            _ => cell?.BindingContext?.ToString()
        };

        static void AddCell(ListView list, List<ScreenItem> items, int depth, Cell cell, int group, int index)
        {
            Action tap = () =>
            {
                if (group >= 0) list.NotifyRowTapped(group, index, cell);
                else list.NotifyRowTapped(index, cell);
            };
            var n = group >= 0 ? $"{group}.{index}" : index.ToString();
            var header = $"item {n}{(list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext) ? " (selected)" : "")}:";
            if (cell is ViewCell viewCell && viewCell.View != null)
                AddRow(items, depth, header, viewCell.View, null, tap);
            else
                AddRow(items, depth, header, null, CellText(cell), tap);
            // The row's context actions (swipe or long press on a device), each tappable by its text.
            foreach (var menuItem in cell.ContextActions)
            {
                var action = menuItem;
                var item = new ScreenItem
                {
                    Element = action,
                    Kind = "action",
                    Depth = depth + 1,
                    Line = $"action [{action.Text}]{(action.IsEnabled ? "" : " (disabled)")}",
                    Tap = action.IsEnabled ? () => ((IMenuItemController)action).Activate() : null
                };
                item.Texts.Add(action.Text);
                items.Add(item);
            }
        }

        static void WalkCollectionView(CollectionView collection, List<ScreenItem> items, int depth)
        {
            if (collection.Header is View header) Walk(header, items, depth, null);
            var source = collection.ItemsSource as IEnumerable;
            if (source == null)
                return;
            var cache = CollectionContents.GetOrCreateValue(collection);
            var index = 0;
            foreach (var data in source.Cast<object>().ToList())
            {
                var item = data;
                View content = null;
                // Every item gets its content built and cached, whether it is in view or not,
                // whereas a device creates only the rows scrolled into view.
                if (collection.ItemTemplate != null && item != null && !cache.TryGetValue(item, out content))
                {
                    var template = collection.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, collection) : collection.ItemTemplate;
                    content = template.CreateContent() as View;
                    if (content != null)
                    {
                        content.BindingContext = item;
                        content.Parent = collection;
                        cache[item] = content;
                    }
                }
                Action tap = () =>
                {
                    // In multiple mode, a tap only adds the item, where a device would deselect an
                    // item that is already selected. In None mode, nothing happens.
                    if (collection.SelectionMode == SelectionMode.Multiple)
                        collection.SelectedItems.Add(item);
                    else if (collection.SelectionMode == SelectionMode.Single)
                        collection.SelectedItem = item;
                };
                var selected = collection.SelectedItem != null && Equals(collection.SelectedItem, item);
                AddRow(items, depth, $"item {index}{(selected ? " (selected)" : "")}:", content, item, tap);
                index++;
            }
            if (collection.EmptyView != null && index == 0)
            {
                if (collection.EmptyView is View empty) Walk(empty, items, depth, null);
                else items.Add(new ScreenItem { Kind = "label", Depth = depth, Line = Q(collection.EmptyView.ToString()) });
            }
            if (collection.Footer is View footer) Walk(footer, items, depth, null);
        }

        /// <summary>Finds what TARGET names in the layer that takes touches, preferring the kind wanted.</summary>
        public static ScreenItem Find(string target, Func<ScreenItem, bool> usable)
        {
            var items = TouchLayer();
            bool Is(string s) => !string.IsNullOrEmpty(s) && string.Equals(s.Trim(), target.Trim(), StringComparison.OrdinalIgnoreCase);
            bool Has(string s) => !string.IsNullOrEmpty(s) && s.IndexOf(target.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
            var tests = new Func<ScreenItem, bool>[]
            {
                i => i.Names.Any(Is),
                i => i.Texts.Any(Is),
                i => i.Texts.Any(Has)
            };
            foreach (var test in tests)
            {
                var found = items.Where(test).ToList();
                var best = found.FirstOrDefault(i => usable(i) && i.Kind != "item") ?? found.FirstOrDefault(usable);
                if (best != null)
                    return best;
                if (found.Count > 0 && test == tests[0])
                    return found[0];
            }
            // x:Name of an element that is not shown as an item (a layout, a frame).
            var page = PopupNavigation.Instance.PopupStack.LastOrDefault() ?? (TopPage() == null ? null : Current(TopPage()));
            if (page != null && page.FindByName(target) is View named)
            {
                var tap = TapAction(named);
                if (tap != null)
                    return new ScreenItem { Element = named, Kind = "tappable", Tap = tap };
            }
            throw new InvalidOperationException($"nothing on the screen is called \"{target}\"");
        }
    }
}
