/*
 * Base for a tree whose subclasses build their rows in code and fire one of three bound commands
 * from them. The commands are bindable properties, so a page can bind them to its view model.
 * Subclasses send each command through Run with the pressed item as the parameter.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// A tree built in code from its items, with the commands a topics-like tree runs: buy an
    /// item, press a group header, switch an item on or off.
    /// </summary>
    public abstract class CommandTreeView : StackLayout
    {
        public static readonly BindableProperty BuyTopicCommandProperty =
            BindableProperty.Create(nameof(BuyTopicCommand), typeof(ICommand), typeof(CommandTreeView));
        public static readonly BindableProperty BundlePressedCommandProperty =
            BindableProperty.Create(nameof(BundlePressedCommand), typeof(ICommand), typeof(CommandTreeView));
        public static readonly BindableProperty ToggleTopicSelectionCommandProperty =
            BindableProperty.Create(nameof(ToggleTopicSelectionCommand), typeof(ICommand), typeof(CommandTreeView));

        protected CommandTreeView()
        {
            // Child rows stack with no gap between them.
            Spacing = 0;
        }

        public ICommand BuyTopicCommand { get => (ICommand)GetValue(BuyTopicCommandProperty); set => SetValue(BuyTopicCommandProperty, value); }
        public ICommand BundlePressedCommand { get => (ICommand)GetValue(BundlePressedCommandProperty); set => SetValue(BundlePressedCommandProperty, value); }
        public ICommand ToggleTopicSelectionCommand { get => (ICommand)GetValue(ToggleTopicSelectionCommandProperty); set => SetValue(ToggleTopicSelectionCommandProperty, value); }

        protected static void Run(ICommand command, object parameter)
        {
            // A null command gives null here, which is not true, so an unbound slot does nothing.
            // A bound command runs only when its CanExecute accepts this parameter.
            if (command?.CanExecute(parameter) == true)
                command.Execute(parameter);
        }
    }
}
