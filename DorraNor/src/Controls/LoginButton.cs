using Xamarin.Forms;

namespace DorraNor.Controls
{
    /// <summary>
    /// The button that confirms the login form.
    /// </summary>
    public class LoginButton : Button
    {
    }
}
