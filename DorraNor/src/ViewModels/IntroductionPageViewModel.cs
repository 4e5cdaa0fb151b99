/*
 * Backs the introduction screen. When Prism initializes the page, it applies any pending Entity
 * Framework Core migrations to the local database. It also offers commands that open the login or
 * registration page, or launch the device mail client. The database context lives only for the
 * duration of the migration.
 */
using DorraNor.DAL;
using Microsoft.EntityFrameworkCore;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DorraNor.ViewModels
{
    public class IntroductionPageViewModel : BindableBase, IInitializeAsync
    {
        private readonly INavigationService _navigationService;
        private readonly DbContextFactory _contextFactory;
        private DelegateCommand _emailCommand;

        public IntroductionPageViewModel(INavigationService navigationService, DbContextFactory contextFactory)
        {
            _navigationService = navigationService;
            _contextFactory = contextFactory;
            // EmailCommand is built once here, while LoginCommand and RegisterCommand build a new
            // Command on every read of the property.
            EmailCommand = new DelegateCommand(GoEmail);
        }

        public DelegateCommand EmailCommand
        {
            get => _emailCommand;
            set
            {
                if (Equals(_emailCommand, value))
                {
                    return;
                }

                _emailCommand = value;
                OnPropertyChanged();
            }
        }


        public ICommand LoginCommand
        {
            get
            {
                // The navigation name is a relative path, so LoginPage is pushed on top of this
                // page rather than replacing the stack.
                return new Command(async () =>
                {
                    await _navigationService.NavigateAsync("LoginPage");
                });
            }
        }

        public ICommand RegisterCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await _navigationService.NavigateAsync("RegisterPage");
                });
            }
        }

        private void GoEmail()
        {
            // The returned task is not awaited, so GoEmail returns before the mail client opens.
            Launcher.OpenAsync("mailto:info@contact.example");
        }

        public async Task InitializeAsync(INavigationParameters parameters)
        {
            // The context is disposed as soon as the migration finishes. ConfigureAwait(false) is
            // harmless here because nothing after the await touches the UI.
            using (var context = _contextFactory.Create())
            {
                await context.Database.MigrateAsync().ConfigureAwait(false);
            }
        }
    }
}
