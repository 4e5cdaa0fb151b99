using System.Linq;
using Xamarin.Forms;

namespace Xamarin_Support.Behaviors
{
    /// <summary>
    /// Attached LineColor: the colour of an entry's underline, e.g. set by a trigger while the
    /// input is invalid. While it holds a colour the view carries a LineColorEffect, which a
    /// platform draws the line with; back at Color.Default the effect is removed.
    /// </summary>
    public static class LineColorBehavior
    {
        public static readonly BindableProperty LineColorProperty =
            BindableProperty.CreateAttached("LineColor", typeof(Color), typeof(LineColorBehavior), Color.Default,
                propertyChanged: OnLineColorChanged);

        public static Color GetLineColor(BindableObject view)
        {
            return (Color)view.GetValue(LineColorProperty);
        }

        public static void SetLineColor(BindableObject view, Color value)
        {
            view.SetValue(LineColorProperty, value);
        }

        private static void OnLineColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view))
            {
                return;
            }

            var effect = view.Effects.OfType<LineColorEffect>().FirstOrDefault();
            var hasColor = (Color)newValue != Color.Default;

            if (hasColor && effect == null)
            {
                view.Effects.Add(new LineColorEffect());
            }
            else if (!hasColor && effect != null)
            {
                view.Effects.Remove(effect);
            }
        }
    }

    /// <summary>
    /// Routes to the platform effect "Xamarin_Support.LineColorEffect", which reads
    /// LineColorBehavior.LineColor from the element.
    /// </summary>
    public class LineColorEffect : RoutingEffect
    {
        public LineColorEffect() : base("Xamarin_Support.LineColorEffect")
        {
        }
    }
}
