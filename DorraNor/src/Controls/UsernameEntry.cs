using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// Entry for the e-mail address or nickname on the login page.
    /// </summary>
    public class UsernameEntry : Entry
    {
    }
}
