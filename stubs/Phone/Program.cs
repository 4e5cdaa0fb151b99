// The phone stand-in: the start. Sets up the platform on the UI thread, makes the real App, and
// takes typed touches from stdin, one command a line; after each it lets the UI work finish and
// prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DorraNor;
using Prism;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Phone
{
    public static class Program
    {
        const string Help = "commands: screen | type TARGET TEXT | tap TARGET | answer BUTTON | back | wait SECONDS | quit";

        public static int Main(string[] args)
        {
            UiThread ui;
            try
            {
                ui = Start();
            }
            catch (Exception e)
            {
                Console.WriteLine("error: the app did not start: " + e);
                return 1;
            }
            Console.Write(Run(ui, "screen"));

            string line;
            while (!PhonePlatformServices.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                if (line == "quit" || line == "exit")
                    break;
                Console.Write(Run(ui, line));
            }
            return 0;
        }

        static UiThread _ui;

        /// <summary>
        /// Sets up the phone (once a process) and starts a new App on it, as after closing the last
        /// one with its dialogs; its work runs on the returned UI thread.
        /// </summary>
        public static UiThread Start()
        {
            if (_ui == null)
            {
                NetworkActivity.Watch();
                _ui = new UiThread();
                UiThread.Current = _ui;
                _ui.Invoke(() =>
                {
                    PhonePlatform.Init(_ui);
                    PlatformDependencies.Register();
                    Dialogs.Subscribe();
                });
            }
            _ui.Invoke(() =>
            {
                while (Dialogs.Cancel()) { }
                // A phone would start a new App in a fresh process. Here statics live on in the
                // same process, so settings are reset and leftover dialogs and popups are closed
                // before the next App is made.
                App.ResetAppSettings();
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync(false);
                var app = new App();
                PlatformEnabled.Watch(app);
            });
            return _ui;
        }

        /// <summary>
        /// Runs one typed command, lets the UI work finish and gives back what was printed
        /// meanwhile followed by the screen.
        /// </summary>
        public static string Run(UiThread ui, string line)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                Execute(ui, line);
                ui.WaitUntilIdle(WaitsForUser);
                for (var round = 0; round < 5 && ui.Invoke(Appearances.Update); round++)
                    ui.WaitUntilIdle(WaitsForUser);
                ui.Invoke(PlatformEnabled.MarkAll);
                ui.WaitUntilIdle(WaitsForUser);
                output.Write(ui.Invoke(Screen.Render));
            }
            catch (Exception e)
            {
                output.WriteLine("error: the screen could not be drawn: " + e.Message);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>An alert, action sheet or popup is open, so the app's work waits for a touch.</summary>
        static bool WaitsForUser() => Dialogs.Count > 0 || PopupNavigation.Instance.PopupStack.Count > 0;

        static void Execute(UiThread ui, string line)
        {
            var space = line.IndexOf(' ');
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (command)
                {
                    case "screen":
                        break;
                    case "wait":
                        var seconds = double.Parse(rest, CultureInfo.InvariantCulture);
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        break;
                    case "tap":
                        ui.Invoke(() => Tap(rest));
                        break;
                    case "type":
                        ui.Invoke(() => TypeInto(rest));
                        break;
                    case "answer":
                        ui.Invoke(() => Dialogs.Answer(rest));
                        break;
                    case "back":
                        ui.Invoke(Back);
                        break;
                    default:
                        Console.WriteLine(Help);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }

        static void Tap(string target)
        {
            if (target.Length == 0)
                throw new InvalidOperationException("tap what?");
            if (Dialogs.Top != null)
                throw new InvalidOperationException($"an {Dialogs.Top.Kind} is open; use answer");
            var item = Screen.Find(target, i => i.Tap != null);
            if (item.Tap == null)
                throw new InvalidOperationException($"the {item.Kind} \"{target}\" does nothing when tapped");
            item.Tap();
        }

        /// <summary>type TARGET TEXT: TARGET is the longest start of the line that names a field.</summary>
        static void TypeInto(string rest)
        {
            if (Dialogs.Top != null)
                throw new InvalidOperationException($"an {Dialogs.Top.Kind} is open; use answer");
            var words = rest.Split(' ');
            Exception last = null;
            for (var n = words.Length - 1; n >= 1; n--)
            {
                var target = string.Join(" ", words.Take(n));
                var text = string.Join(" ", words.Skip(n));
                ScreenItem item;
                try
                {
                    item = Screen.Find(target, i => i.Type != null);
                }
                catch (Exception e)
                {
                    last = e;
                    continue;
                }
                if (item.Type == null)
                {
                    last = new InvalidOperationException($"cannot type into the {item.Kind} \"{target}\"");
                    continue;
                }
                item.Type(text);
                return;
            }
            if (words.Length == 1)
                throw new InvalidOperationException("type TARGET TEXT");
            throw last ?? new InvalidOperationException("nothing to type into");
        }

        /// <summary>Android's back button: a dialog, else the top popup, else the page itself, else Prism goes back.</summary>
        static async void Back()
        {
            if (Dialogs.Cancel())
                return;
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                var popup = popups[popups.Count - 1];
                if (!popup.SendBackButtonPressed())
                    await PopupNavigation.Instance.PopAsync();
                return;
            }
            var top = Screen.TopPage() ?? throw new InvalidOperationException("there is no page");
            var current = Screen.Current(top);
            if (current.SendBackButtonPressed())
                return;
            var app = (PrismApplicationBase)Application.Current;
            // When the page does not handle back, Android's activity would close. Here Prism goes
            // back instead, and a failed result is only printed.
            var result = await app.NavigationService.GoBackAsync();
            if (!result.Success)
                Console.WriteLine("(back does nothing here" + (result.Exception == null ? "" : ": " + result.Exception.Message) + ")");
        }
    }
}
