using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BaseContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            // Return in the e-mail field jumps to the password, whose return key runs the sign-in
            // command.
            Email.Completed += EmailOnCompleted;
        }

        private void EmailOnCompleted(object sender, EventArgs eventArgs)
        {
            Password.Focus();
        }

        private void OnEnvironmentPicked(object sender, EventArgs e)
        {
        }
    }
}
