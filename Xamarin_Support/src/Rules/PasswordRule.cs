namespace Xamarin_Support.Rules
{
    /// <summary>
    /// Passes for a password of at least MinimumLength characters without spaces at either end.
    /// </summary>
    public class PasswordRule<T> : IValidationRule<T>
    {
        public const int MinimumLength = 6;

        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value == null)
            {
                return false;
            }

            var password = value.ToString();

            return password.Length >= MinimumLength && password.Trim().Length == password.Length;
        }
    }
}
