using System.Text.RegularExpressions;

namespace Xamarin_Support.Rules
{
    /// <summary>
    /// Passes for text of the form name@domain.tld (surrounding spaces ignored). An empty value
    /// fails here too; pair it with IsNotNullOrEmptyRule for a separate "required" message.
    /// </summary>
    public class EmailRule<T> : IValidationRule<T>
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$", RegexOptions.CultureInvariant);

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            return EmailRegex.IsMatch(value.ToString().Trim());
        }
    }
}
