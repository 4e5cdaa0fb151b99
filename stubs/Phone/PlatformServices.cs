// The phone stand-in: what a Xamarin.Forms platform (Android) gives the core without a renderer:
// Device.PlatformServices, Device.Info and the system styles.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public sealed class PhonePlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly UiThread _ui;

        public PhonePlatformServices(UiThread ui)
        {
            _ui = ui;
        }

        /// <summary>Set when the app asks to quit; the command loop ends.</summary>
        public static bool QuitRequested { get; private set; }

        public bool IsInvokeRequired => !_ui.IsOnThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, whereas the Android platform follows the system's dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(action);

        public Ticker CreateTicker() => new PhoneTicker(_ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Any name gives Color.Default, whereas Android looks the name up among the system's
        /// colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        /// <summary>No renderer measures; a view is as big as a line of its text would be.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Android asks the native view for its size. Here the width is 8 units a character,
            // capped by the constraint (an infinite one counts as 10000), and the height is always
            // 20, so a Label "Save" measures 32 by 20.
            var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? string.Empty;
            var width = Math.Min(text.Length * 8.0, double.IsInfinity(widthConstraint) ? 10000 : widthConstraint);
            return new SizeRequest(new Size(width, 20));
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() =>
            new FolderStorage(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "isolated"));

        /// <summary>
        /// Only printed, whereas the Android platform starts an activity to open the address.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("(open uri) " + uri);

        public void QuitApplication()
        {
            Console.WriteLine("(the app asked to quit)");
            QuitRequested = true;
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(() =>
            {
                bool again;
                try
                {
                    again = callback();
                }
                catch
                {
                    timer.Dispose();
                    throw;
                }
                if (again)
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>Animation ticks, about 60 a second, delivered on the UI thread.</summary>
    sealed class PhoneTicker : Ticker
    {
        readonly UiThread _ui;
        Timer _timer;

        public PhoneTicker(UiThread ui)
        {
            _ui = ui;
        }

        protected override void EnableTimer()
        {
            _timer?.Dispose();
            // A fixed 16 ms timer, where Android's ticker follows the display's frames.
            _timer = new Timer(_ => _ui.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>Application storage in a folder of the phone's data folder.</summary>
    sealed class FolderStorage : IIsolatedStorageFile
    {
        readonly string _root;

        public FolderStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path) => Path.Combine(_root, path ?? string.Empty);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) =>
            Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>A phone in portrait: 1080x1920 pixels at 2.625 pixels a unit.</summary>
    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public PhoneDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <summary>
        /// Fixed, where Android reads the display; with ScalingFactor 2.625 the scaled size is
        /// about 411.4 by 731.4 units.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);

        public override double ScalingFactor => 2.625;
    }

    /// <summary>The system styles Device.Styles refers to, plain styles for Label.</summary>
    public sealed class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, double size, FontAttributes attributes = FontAttributes.None)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
                style.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = attributes });
                dictionary[key] = style;
            }
            // Only font size and boldness are set, where Android builds these styles from its
            // theme's text appearances.
            Add(Device.Styles.TitleStyleKey, 24, FontAttributes.Bold);
            Add(Device.Styles.SubtitleStyleKey, 16);
            Add(Device.Styles.BodyStyleKey, 16);
            Add(Device.Styles.CaptionStyleKey, 12);
            Add(Device.Styles.ListItemTextStyleKey, 16);
            Add(Device.Styles.ListItemDetailTextStyleKey, 14);
            return dictionary;
        }
    }

    public static class PhonePlatform
    {
        /// <summary>Sets up Xamarin.Forms for this phone; call on the UI thread before the app is made.</summary>
        public static void Init(UiThread ui)
        {
            Device.PlatformServices = new PhonePlatformServices(ui);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
            // Xamarin.Forms reports bindings that find no property, and the like, as warnings.
            Xamarin.Forms.Internals.Log.Listeners.Add(new Xamarin.Forms.Internals.DelegateLogListener((category, message) => Console.WriteLine($"warning: {category}: {message}")));
        }
    }
}
