/*
 * Links a view event to an ICommand through reflection. OnAttachedTo takes the view and its
 * BindingContext, then RegisterEvent looks up the named event and hooks a delegate built from
 * OnEvent. Setting EventName later unhooks the old handler and hooks the new one. OnDetachingFrom
 * unhooks the handler and clears the fields. OnEvent converts the args, checks CanExecute and runs
 * the command.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin_Support.Behaviors
{
    /// <summary>
    /// Runs Command when the attached view raises the event named by EventName. The command
    /// parameter is the event args passed through EventArgsConverter, or null without one. The
    /// behavior takes the view's BindingContext, so Command can be bound to the view model.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: OnEventNameChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior), null);

        /// <summary>
        /// This lookup is done once per type. OnEvent's (object, EventArgs) signature lets
        /// CreateDelegate build a handler for events whose handler type takes a sender and args
        /// derived from EventArgs, such as EventHandler&lt;TextChangedEventArgs&gt;.
        /// </summary>
        private static readonly MethodInfo OnEventMethod =
            typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));

        private View _associatedObject;
        /// <summary>
        /// RegisterEvent sets _eventInfo and _eventHandler and DeregisterEvent clears them; a null
        /// _eventInfo means no handler is hooked.
        /// </summary>
        private EventInfo _eventInfo;
        private Delegate _eventHandler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _associatedObject = bindable;
            // A behavior does not inherit the view's BindingContext, so it is taken here and kept
            // in step by OnBindingContextChanged; without this a bound Command would have no
            // source.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            // OnEventNameChanged ignores an EventName set before attaching, so that name is hooked
            // here.
            RegisterEvent(EventName);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Unhooking runs before _associatedObject is cleared, because RemoveEventHandler needs
            // the view.
            DeregisterEvent();
            bindable.BindingContextChanged -= OnBindingContextChanged;
            BindingContext = null;
            _associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;
            if (behavior._associatedObject == null)
            {
                return;
            }

            // The old handler is removed before the new name is hooked, so at most one event is
            // hooked at a time.
            behavior.DeregisterEvent();
            behavior.RegisterEvent((string)newValue);
        }

        private void RegisterEvent(string name)
        {
            // A blank name leaves no event hooked and raises no error.
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }

            var eventInfo = _associatedObject.GetType().GetRuntimeEvent(name);
            if (eventInfo == null)
            {
                // An unknown event name throws when the behavior attaches, rather than failing
                // silently.
                throw new ArgumentException($"EventToCommandBehavior: {_associatedObject.GetType().Name} has no event '{name}'.");
            }

            _eventHandler = OnEventMethod.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(_associatedObject, _eventHandler);
            // _eventInfo is set last, so if CreateDelegate or AddEventHandler throws it stays null
            // and DeregisterEvent skips removal.
            _eventInfo = eventInfo;
        }

        private void DeregisterEvent()
        {
            if (_eventInfo == null)
            {
                return;
            }

            _eventInfo.RemoveEventHandler(_associatedObject, _eventHandler);
            _eventInfo = null;
            _eventHandler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            // Command is read when the event fires, so a binding that changes it later is picked
            // up without rehooking.
            var command = Command;
            if (command == null)
            {
                return;
            }

            var converter = EventArgsConverter;
            // The converter gets target type object, no parameter and the current UI culture.
            var parameter = converter?.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentUICulture);

            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _associatedObject?.BindingContext;
        }
    }
}
