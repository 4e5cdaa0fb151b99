/*
 * Routing effect resolved to the platform implementation registered under this name.
 */
using Xamarin.Forms;

namespace DorraNor.Effects
{
    public class NoShiftEffect : RoutingEffect
    {
        public NoShiftEffect() : base("Xamarin_Support.NoShiftEffect")
        {

        }
    }
}
