/*
 * Sets up the Prism application on a Unity container and holds the values its pages share. Prism
 * calls RegisterTypes before OnInitialized. RegisterTypes binds the configuration, the services,
 * the repository, the database context factory and the boards creation helper, and it maps each
 * page type to a name that navigation can use. OnInitialized then loads resources, AutoMapper and
 * the language, and it picks the first page by whether stored credentials exist. The static
 * properties carry the signed-in player and the board being worked on from page to page without
 * navigation parameters.
 */
using System.Threading.Tasks;
using Belnolin.Core.Shared.Models;
using DorraNor.BoardsCreation;
using DorraNor.DAL;
using DorraNor.DAL.Repositories;
using DorraNor.Enums;
using DorraNor.Helpers;
using DorraNor.Infrastructure.Automapper;
using DorraNor.Interfaces;
using DorraNor.Services;
using DorraNor.ViewModels;
using DorraNor.Views;
using DorraNor.Views.Popups;
using Prism.Ioc;
using Prism.Unity;
using Xamarin.Forms;
using Xamarin_Support.Interfaces;
using Xamarin_Support.Network;
using Xamarin_Support.Services;

namespace DorraNor
{
    /// <summary>
    /// The app: registers pages and services, then opens the introduction for a new device or
    /// the start page for a stored login. Holds the state the pages share.
    /// </summary>
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Stays null until a player is stored. Analytics leaves out the player id while it is
        /// null, and TopicBoards writes the new bid point balance here after a topic purchase.
        /// </summary>
        public static PlayerModel CurrentPlayer { get; set; }
        public static bool IsVersionCorrect { get; set; }
        /// <summary>
        /// Null means no list tab is active. It is nullable so that a reset can tell "none" apart
        /// from any AuctionType value.
        /// </summary>
        public static AuctionType? ActiveAuctionType { get; set; }
        /// <summary>
        /// These three ids are written together by UpdateCurrentAuctionPersistence and cleared
        /// together by ResetAppSettings.
        /// </summary>
        public static int? ActiveBoardId { get; set; }
        public static int? ActiveBoardNumber { get; set; }
        public static int? ActivePartnerId { get; set; }
        public static bool ForceFinishedBoardUpdate { get; set; }

        /// <summary>
        /// Lets code that the container does not build resolve services. The cast holds only while
        /// the running Application is this App.
        /// </summary>
        public static IContainerProvider ContainerProvider => ((App)Current).Container;

        /// <summary>
        /// Sets the partner, the board number and the board id in one call, so that callers store
        /// the three values as a set.
        /// </summary>
        public static void UpdateCurrentAuctionPersistence(int partnerId, int boardNumber, int boardId)
        {
            ActivePartnerId = partnerId;
            ActiveBoardNumber = boardNumber;
            ActiveBoardId = boardId;
        }

        /// <summary>
        /// Forgets the player and the shared board state, on logout and profile deletion.
        /// </summary>
        public static void ResetAppSettings()
        {
            // Each value goes back to the default it has at a fresh start: null for the player and
            // the ids, false for the two flags.
            CurrentPlayer = null;
            IsVersionCorrect = false;
            ActiveAuctionType = null;
            ActiveBoardId = null;
            ActiveBoardNumber = null;
            ActivePartnerId = null;
            ForceFinishedBoardUpdate = false;
        }

        /// <summary>
        /// InitializeComponent loads the XAML resources before any page is shown. The mapping and
        /// the language are set up before the first navigation, so the first page already gets
        /// them.
        /// </summary>
        protected override async void OnInitialized()
        {
            InitializeComponent();
            AutomapperSetup.Initialize();
            LocalizationResourceManager.Instance.UpdatePreferredLanguage();

            // Resolving here gets the singleton registered in RegisterTypes. Without credentials,
            // the introduction opens inside a BaseNavigationPage. With credentials, StartPage
            // opens by its registered name.
            var credentials = await Container.Resolve<ISecureStorageService>().GetCredentialsAsync();
            if (credentials == null)
                await NavigationService.NavigateAsync("BaseNavigationPage/IntroductionPage");
            else
                await NavigationService.NavigateAsync("StartPage");
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // A single Configuration instance holding the backend address from
            // Constants.SelectedEnvironment. Every service that resolves IConfiguration gets this
            // same object.
            containerRegistry.RegisterInstance<IConfiguration>(new Configuration { BackendUrl = Constants.SelectedEnvironment });
            // Each singleton has one instance for the life of the container, so any state it keeps
            // is shared by every page that resolves it.
            containerRegistry.RegisterSingleton<ISecureStorageService, SecureStorageService>();
            containerRegistry.RegisterSingleton<IHttpService, HttpService>();
            containerRegistry.RegisterSingleton<ILoginService, LoginService>();
            containerRegistry.RegisterSingleton<IBid72Service, Bid72Service>();
            containerRegistry.RegisterSingleton<IChatService, ChatService>();
            containerRegistry.RegisterSingleton<IBoardService, BoardService>();
            containerRegistry.RegisterSingleton<ISignalRService, SignalRService>();
            containerRegistry.RegisterSingleton<INotificationsService, NotificationsService>();
            // Plain Register makes a new instance on each resolve, so nothing carries over from
            // one view model to the next.
            containerRegistry.Register<IVersionService, VersionService>();
            containerRegistry.Register<IClubsService, ClubsService>();
            containerRegistry.Register<ITopicService, TopicService>();
            containerRegistry.Register<ISubscriptionService, SubscriptionService>();
            containerRegistry.Register<IInAppPurchaseService, InAppPurchaseService>();
            containerRegistry.Register<IMagazineContestService, MagazineContestService>();
            containerRegistry.Register<IFinishedBoardsService, FinishedBoardsService>();
            containerRegistry.Register<IDocumentsService, DocumentsService>();
            containerRegistry.Register<IFinishedBoardRepository, FinishedBoardRepository>();
            containerRegistry.RegisterSingleton<DbContextFactory>();
            // Transient on purpose: BoardsCreationMethod keeps a strategy and parameters between
            // calls. A separate instance per resolve keeps one page's settings away from
            // another's.
            containerRegistry.Register<BoardsCreationMethod>();

            // RegisterForNavigation registers each page under its class name. That is what makes
            // the strings passed to NavigateAsync, such as "StartPage", resolve.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<BaseNavigationPage>();
            containerRegistry.RegisterForNavigation<MainPage>();
            containerRegistry.RegisterForNavigation<StartPage>();
            containerRegistry.RegisterForNavigation<IntroductionPage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<RegisterPage>();
            containerRegistry.RegisterForNavigation<ResetPasswordPage>();
            // These pages are paired with an explicit view model type instead of the one Prism
            // finds by naming convention.
            containerRegistry.RegisterForNavigation<AppVersionPage, AppVersionViewModel>();
            containerRegistry.RegisterForNavigation<BoardsPage>();
            containerRegistry.RegisterForNavigation<BoardPage>();
            containerRegistry.RegisterForNavigation<ChatPage>();
            containerRegistry.RegisterForNavigation<FinishedBoardsFilterPage>();
            containerRegistry.RegisterForNavigation<NewBoardPage>();
            containerRegistry.RegisterForNavigation<SelectPartnerPage>();
            containerRegistry.RegisterForNavigation<GurusHelpPage>();
            containerRegistry.RegisterForNavigation<GuruExplanationPage>();
            containerRegistry.RegisterForNavigation<TopicsPage>();
            containerRegistry.RegisterForNavigation<MagazineContestsPage, MagazineContestsViewModel>();
            containerRegistry.RegisterForNavigation<BidWithProPage, BidWithProViewModel>();
            containerRegistry.RegisterForNavigation<PartnershipsPage, PartnershipsViewModel>();
            containerRegistry.RegisterForNavigation<SettingsPage>();
            containerRegistry.RegisterForNavigation<LanguagePage>();
            containerRegistry.RegisterForNavigation<ProfilePage>();
            containerRegistry.RegisterForNavigation<ClubSelectionPage>();
            containerRegistry.RegisterForNavigation<ContactUsPage>();
            containerRegistry.RegisterForNavigation<TermsPage>();
            containerRegistry.RegisterForNavigation<PdfPage>();
            containerRegistry.RegisterForNavigation<MailboxPage>();
            containerRegistry.RegisterForNavigation<MailboxFilterPage>();
            containerRegistry.RegisterForNavigation<SubscriptionPage>();
            containerRegistry.RegisterForNavigation<ProductsPage>();
        }
    }
}
