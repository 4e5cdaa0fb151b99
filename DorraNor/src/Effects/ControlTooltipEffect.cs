/*
 * Routing effect that platform code resolves as Xamarin_Support.TooltipEffect.
 */
using Xamarin.Forms;

namespace DorraNor.Effects
{
    class ControlTooltipEffect : RoutingEffect
    {
        public ControlTooltipEffect() : base("Xamarin_Support.TooltipEffect")
        {
        }
    }
}
