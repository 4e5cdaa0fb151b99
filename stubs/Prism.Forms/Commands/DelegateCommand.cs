// Stand-in for the Prism library, written for this project: DelegateCommand and DelegateCommand<T>.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>Shared part of the delegate commands: the CanExecuteChanged event and how it is raised.</summary>
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>Tells bound controls to ask CanExecute again. Raised on the calling thread.</summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter) => CanExecuteCore(parameter);

        void ICommand.Execute(object parameter) => ExecuteCore(parameter);

        protected abstract bool CanExecuteCore(object parameter);

        protected abstract void ExecuteCore(object parameter);
    }

    /// <summary>A command without a parameter; with no canExecute it can always execute.</summary>
    public class DelegateCommand : DelegateCommandBase
    {
        readonly Action _execute;
        readonly Func<bool> _canExecute;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod;
        }

        public void Execute() => _execute();

        public bool CanExecute() => _canExecute == null || _canExecute();

        protected override bool CanExecuteCore(object parameter) => CanExecute();

        protected override void ExecuteCore(object parameter) => Execute();
    }

    /// <summary>A command with a parameter of type T; a null parameter is passed as default(T).</summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        readonly Action<T> _execute;
        readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _execute = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecute = canExecuteMethod;
        }

        public void Execute(T parameter) => _execute(parameter);

        public bool CanExecute(T parameter) => _canExecute == null || _canExecute(parameter);

        protected override bool CanExecuteCore(object parameter) => CanExecute(Convert(parameter));

        protected override void ExecuteCore(object parameter) => Execute(Convert(parameter));

        static T Convert(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }

            if (parameter is T typed)
            {
                return typed;
            }

            // A XAML CommandParameter arrives as a string; turn it into T when T is a simple type.
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
            {
                return (T)Enum.Parse(target, parameter.ToString(), true);
            }

            return (T)System.Convert.ChangeType(parameter, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
