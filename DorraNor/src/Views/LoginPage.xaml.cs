/*
 * Login screen code-behind that moves focus between the credential fields and lets the user choose
 * a backend environment, saving the choice in preferences and applying it to the shared
 * configuration.
 */
using System;
using System.Linq;
using DorraNor.Helpers;
using Prism.Ioc;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Services;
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
            // Union appends the current environment when it isn't among the known ones and drops
            // duplicates, so the picker can always show the current choice.
            EnvironmentPicker.ItemsSource = Constants.Environments.Union(new[] { Constants.SelectedEnvironment }).ToList();
            EnvironmentPicker.SelectedItem = Constants.SelectedEnvironment;
        }

        private void EmailOnCompleted(object sender, EventArgs eventArgs)
        {
            Password.Focus();
        }

        private void OnEnvironmentPicked(object sender, EventArgs e)
        {
            var backendUrl = (string)EnvironmentPicker.SelectedItem;
            Xamarin.Essentials.Preferences.Set(Constants.Preferences.SelectedEnvironmentKey, backendUrl);
            ((Configuration)App.ContainerProvider.Resolve<IConfiguration>()).BackendUrl = backendUrl;
        }
    }
}
