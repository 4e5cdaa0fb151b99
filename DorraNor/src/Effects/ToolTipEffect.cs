using Xamarin.Forms;

namespace DorraNor.Effects
{
    public interface IToolTipManager
    {
        void Dismiss();
    }

    /// <summary>
    /// Decides how a tooltip box reacts when the on-screen keyboard appears.
    /// </summary>
    public enum KeyboardBehaviour
    {
        /// <summary>
        /// Slide the box out the way to prevent it being obstructed by the keyboard.
        /// </summary>
        Move,
        /// <summary>
        /// Allow the keyboard to overlay the box. The box may be invisible on the screen if the keyboard comes up.
        /// </summary>
        Stay,
    }

    public enum TooltipPosition
    {
        Top,
        Bottom,
        Left,
        Right,
    }

    /// <summary>
    /// Left and Right also exist in TooltipPosition, but the two enums are separate types.
    /// </summary>
    public enum ToolTipAlign
    {
        Left,
        Center,
        Right,
    }
}
