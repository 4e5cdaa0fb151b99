/*
 * Defines attached tooltip properties, each with a Get and Set accessor, and keeps a single
 * ControlTooltipEffect on a view in step with HasTooltip. Only HasTooltip has a change callback,
 * so changing the text, colours, position or alignment leaves the view's effect list alone.
 */
using System.Linq;
using Xamarin.Forms;

namespace DorraNor.Effects
{
    /// <summary>
    /// Attached properties that give a view a tooltip with its text, colours, position and
    /// alignment; while HasTooltip is set the view carries the platform's tooltip effect, which
    /// reads them.
    /// </summary>
    public static class TooltipEffect
    {
        /// <summary>
        /// The callback runs only when the value actually changes, so setting false on a view that
        /// never had a tooltip does nothing.
        /// </summary>
        public static readonly BindableProperty HasTooltipProperty =
            BindableProperty.CreateAttached("HasTooltip", typeof(bool), typeof(TooltipEffect), false, propertyChanged: OnHasTooltipChanged);
        public static readonly BindableProperty TextProperty =
            BindableProperty.CreateAttached("Text", typeof(string), typeof(TooltipEffect), null);
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.CreateAttached("TextColor", typeof(Color), typeof(TooltipEffect), Color.Default);
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(TooltipEffect), Color.Default);
        /// <summary>
        /// Unless set, a tooltip sits at Bottom with Center alignment, its colours are
        /// Color.Default and its text is null.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.CreateAttached("Position", typeof(TooltipPosition), typeof(TooltipEffect), TooltipPosition.Bottom);
        public static readonly BindableProperty AlignProperty =
            BindableProperty.CreateAttached("Align", typeof(ToolTipAlign), typeof(TooltipEffect), ToolTipAlign.Center);

        /// <summary>
        /// XAML finds each attached property through the static GetX and SetX pair named after it,
        /// so these names must match the registered names.
        /// </summary>
        public static bool GetHasTooltip(BindableObject view) => (bool)view.GetValue(HasTooltipProperty);
        public static void SetHasTooltip(BindableObject view, bool value) => view.SetValue(HasTooltipProperty, value);
        public static string GetText(BindableObject view) => (string)view.GetValue(TextProperty);
        public static void SetText(BindableObject view, string value) => view.SetValue(TextProperty, value);
        public static Color GetTextColor(BindableObject view) => (Color)view.GetValue(TextColorProperty);
        public static void SetTextColor(BindableObject view, Color value) => view.SetValue(TextColorProperty, value);
        public static Color GetBackgroundColor(BindableObject view) => (Color)view.GetValue(BackgroundColorProperty);
        public static void SetBackgroundColor(BindableObject view, Color value) => view.SetValue(BackgroundColorProperty, value);
        public static TooltipPosition GetPosition(BindableObject view) => (TooltipPosition)view.GetValue(PositionProperty);
        public static void SetPosition(BindableObject view, TooltipPosition value) => view.SetValue(PositionProperty, value);
        public static ToolTipAlign GetAlign(BindableObject view) => (ToolTipAlign)view.GetValue(AlignProperty);
        public static void SetAlign(BindableObject view, ToolTipAlign value) => view.SetValue(AlignProperty, value);

        private static void OnHasTooltipChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Effects exist only on View, so any other bindable object is ignored.
            if (!(bindable is View view))
                return;

            // Looking for an existing effect first keeps a view to one ControlTooltipEffect, and
            // turning HasTooltip off removes the one found.
            var effect = view.Effects.OfType<ControlTooltipEffect>().FirstOrDefault();
            if ((bool)newValue && effect == null)
                view.Effects.Add(new ControlTooltipEffect());
            else if (!(bool)newValue && effect != null)
                view.Effects.Remove(effect);
        }
    }
}
