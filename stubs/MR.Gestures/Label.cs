// Stand-in for the MR.Gestures library: its Label, a Xamarin.Forms Label that runs a command when
// a finger is lifted from it (the "up" gesture). The app binds UpCommand/UpCommandParameter; a
// host without a touch screen calls RaiseUp() to lift a finger from the label.
using System.Windows.Input;
using Xamarin.Forms;

namespace MR.Gestures
{
    public class Label : Xamarin.Forms.Label
    {
        public static readonly BindableProperty UpCommandProperty =
            BindableProperty.Create(nameof(UpCommand), typeof(ICommand), typeof(Label));

        public static readonly BindableProperty UpCommandParameterProperty =
            BindableProperty.Create(nameof(UpCommandParameter), typeof(object), typeof(Label));

        /// <summary>Runs when a finger is lifted from the label.</summary>
        public ICommand UpCommand
        {
            get => (ICommand)GetValue(UpCommandProperty);
            set => SetValue(UpCommandProperty, value);
        }

        /// <summary>Handed to UpCommand; when unset, the gesture passes null.</summary>
        public object UpCommandParameter
        {
            get => GetValue(UpCommandParameterProperty);
            set => SetValue(UpCommandParameterProperty, value);
        }

        /// <summary>
        /// Host hook: a finger is lifted from the label. Runs UpCommand with UpCommandParameter when
        /// the label is enabled and the command can execute; returns whether it ran.
        /// </summary>
        public bool RaiseUp()
        {
            var command = UpCommand;
            var parameter = UpCommandParameter;
            if (!IsEnabled || command == null || !command.CanExecute(parameter))
                return false;
            command.Execute(parameter);
            return true;
        }
    }
}
