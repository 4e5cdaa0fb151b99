/*
 * Code-behind for the board page. The constructor builds the layout, subscribes to two aggregator
 * events and fetches a tooltip manager from the dependency service. A board navigation event
 * slides a notification block showing "position of count" for about two seconds and then moves it
 * back. A show-slide event opens the slide panel only when its payload names this page. Scrolling,
 * board changes and swipes dismiss the tooltip, and appearing or disappearing switches the
 * app-wide Android soft-input mode.
 */
using System;
using System.Threading.Tasks;
using DorraNor.Effects;
using DorraNor.Events;
using DorraNor.Resources;
using DorraNor.ViewModels;
using Prism;
using Prism.Events;
using Prism.Unity;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Xamarin_Support.Events;

namespace DorraNor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BoardPage : NoTabBarPage
    {
        private readonly IToolTipManager _toolTipManager;

        public BoardPage(
            IEventAggregator eventAggregator)
        {
            InitializeComponent();
            BindLayout();
            AdaptPage();
            eventAggregator.GetEvent<BoardNavigatedEvent>().Subscribe(HandleBoardNavigatedEvent);
            eventAggregator.GetEvent<ShowSlideEvent>().Subscribe(HandleShowSlideEvent);
            _toolTipManager = DependencyService.Get<IToolTipManager>();

            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }

        void Handle_Scrolled(object sender, ScrolledEventArgs e)
        {
            _toolTipManager.Dismiss();
        }

        private void HandleBoardNavigatedEvent()
        {
            // The handler may run off the UI thread, so the work is marshalled to the main thread.
            // Cancelling first stops any earlier run's animation before the new one starts.
            Device.BeginInvokeOnMainThread(async () =>
            {
                CancelNavigationProgressAnimation();
                await PopUpNavigationProgressAnimationAsync();
            });
        }

        /// <summary>
        /// Opens the slide with the ranking or the explanation the view models have just set; the
        /// payload names the page the slide is meant for.
        /// </summary>
        private void HandleShowSlideEvent(string page)
        {
            // Every subscriber receives the event, so the payload decides which page reacts.
            if (page != nameof(BoardPage))
            {
                return;
            }

            Device.BeginInvokeOnMainThread(() => SlidePanel.IsVisible = true);
        }

        private void OnSlideCloseClicked(object sender, EventArgs e)
        {
            SlidePanel.IsVisible = false;
        }

        private void CancelNavigationProgressAnimation()
        {
            NavigationNotificationBlock.CancelAnimations();
        }

        private async Task PopUpNavigationProgressAnimationAsync()
        {
            try
            {
                // If BindingContext is not a BoardPageViewModel, the cast throws and the catch
                // below discards the exception, leaving the block where it is.
                var currentIndex = ((BoardPageViewModel)BindingContext).CurrentBoardIndex;
                var count = ((BoardPageViewModel)BindingContext).Auctions.Count;

                // CurrentBoardIndex is zero-based, so index 2 of 5 auctions is passed as 3 and 5.
                NavigationNotification.Text = string.Format(
                    AppResources.BoardNavigationProgressNotificationText,
                    currentIndex + 1,
                    count);
                
                // For a block 60 units high, this gives -50, moving it up by all but 10 units.
                var hidedTranslationY = -(NavigationNotificationBlock.Height - 10);

                NavigationNotificationBlock.CancelAnimations();

                await NavigationNotificationBlock.TranslateTo(0, hidedTranslationY, 250, Easing.SpringOut);
                await Task.Delay(2000);
                await NavigationNotificationBlock.TranslateTo(0, 0, 150, Easing.SpringIn);
            }
            catch (Exception)
            {
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The soft-input mode applies to the whole application, so leaving this page restores
            // Resize after OnAppearing set Pan.
            PrismApplicationBase.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            PrismApplicationBase.Current.On<Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
        }

        private void OnBoardChanged(object sender, EventArgs e)
        {
            _toolTipManager.Dismiss();
        }

        private void SwipeItem_Invoked(object sender, EventArgs e)
        {
            _toolTipManager.Dismiss();
        }
    }
}
