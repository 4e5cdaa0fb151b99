/*
 * Defines an attached Behaviour property that any bindable view can carry, read and written
 * through the static getter and setter.
 */
using Xamarin.Forms;

namespace DorraNor.Effects
{
    public static class Keyboard
    {
        /// <summary>
        /// Views that never set it report KeyboardBehaviour.Move.
        /// </summary>
        public static readonly BindableProperty BehaviourProperty =
            BindableProperty.CreateAttached("Behaviour", typeof(KeyboardBehaviour), typeof(Keyboard), KeyboardBehaviour.Move);

        public static KeyboardBehaviour GetBehaviour(BindableObject view)
        {
            return (KeyboardBehaviour)view.GetValue(BehaviourProperty);
        }

        public static void SetBehaviour(BindableObject view, KeyboardBehaviour value)
        {
            view.SetValue(BehaviourProperty, value);
        }
    }
}
