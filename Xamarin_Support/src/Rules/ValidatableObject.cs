using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin_Support.Rules
{
    /// <summary>
    /// A value with its validation rules. Validate() runs every rule, puts the messages of the
    /// failed ones in Errors (in rule order) and sets IsValid. Before the first Validate() the
    /// object counts as valid with no errors, and changing Value does not validate by itself.
    /// </summary>
    public class ValidatableObject<T> : INotifyPropertyChanged
    {
        private T _value;
        private bool _isValid = true;
        private List<string> _errors = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public List<IValidationRule<T>> Validations { get; } = new List<IValidationRule<T>>();

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                OnPropertyChanged();
            }
        }

        public bool IsValid
        {
            get => _isValid;
            set
            {
                if (_isValid == value) return;
                _isValid = value;
                OnPropertyChanged();
            }
        }

        public List<string> Errors
        {
            get => _errors;
            set
            {
                _errors = value;
                OnPropertyChanged();
            }
        }

        public bool Validate()
        {
            // A new list each time, so bindings on Errors are told even when the messages repeat.
            Errors = Validations
                .Where(rule => !rule.Check(Value))
                .Select(rule => rule.ValidationMessage)
                .ToList();

            IsValid = Errors.Count == 0;

            return IsValid;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
