using DorraNor.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DorraNor.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BidPointsView : ContentView
    {
        private readonly IBid72Service _bid72Service;

        public BidPointsView()
        {
            InitializeComponent();

            _bid72Service = (IBid72Service)App.ContainerProvider.Resolve(typeof(IBid72Service));
            // The constructor cannot await, so the fetch is queued on the UI thread; the fetched
            // balance is shown where the page's view model has no BidPoints of its own.
            Device.BeginInvokeOnMainThread(async () => await RefreshBidPointsAsync());
        }

        private async System.Threading.Tasks.Task RefreshBidPointsAsync()
        {
            // The fetched player replaces App.CurrentPlayer for everyone who reads it, not only
            // this view.
            App.CurrentPlayer = await _bid72Service.GetPlayerInfo();
            this.BidPoints.SetBinding(Span.TextProperty, new Binding("BidPoints", BindingMode.OneWay) { FallbackValue = App.CurrentPlayer.BidPoints.ToString() });
        }
    }
}
