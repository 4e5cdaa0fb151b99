using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// Entry for the password on the login page; the text is hidden.
    /// </summary>
    public class PasswordEntry : Entry
    {
        public PasswordEntry()
        {
            IsPassword = true;
        }
    }
}
