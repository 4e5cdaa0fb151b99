// Stand-in for the Rg.Plugins.Popup library: PopupNavigation, the popup stack shown above the
// page stack. A phone stand-in reads PopupStack to draw the popups on top and listens to
// Pushed/Popped to redraw.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>The open popups, bottom first; the last one is on top.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        /// <summary>Raised after a popup has been put on the stack and has appeared.</summary>
        event EventHandler<PopupPage> Pushed;

        /// <summary>Raised after a popup has been taken off the stack and has disappeared.</summary>
        event EventHandler<PopupPage> Popped;

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        internal static readonly PopupStackNavigation Stack = new PopupStackNavigation();

        public static IPopupNavigation Instance => Stack;
    }

    internal sealed class PopupStackNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> _stack = new List<PopupPage>();
        private readonly HashSet<PopupPage> _parentedByUs = new HashSet<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_stack) return _stack.ToArray(); }
        }

        public event EventHandler<PopupPage> Pushed;
        public event EventHandler<PopupPage> Popped;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                return Task.FromException(new ArgumentNullException(nameof(page)));
            return OnUiThread(() =>
            {
                lock (_stack)
                {
                    if (_stack.Contains(page))
                        throw new InvalidOperationException("This popup is already open.");
                    _stack.Add(page);
                }

                // The popup joins the application's element tree so DynamicResource and
                // StaticResource lookups find the application's resources.
                if (page.Parent == null && Application.Current != null)
                {
                    page.Parent = Application.Current;
                    lock (_stack) _parentedByUs.Add(page);
                }

                page.SendAppearing();
                Pushed?.Invoke(this, page);
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return OnUiThread(() =>
            {
                PopupPage top;
                lock (_stack)
                {
                    if (_stack.Count == 0)
                        throw new InvalidOperationException("There is no popup to pop.");
                    top = _stack[_stack.Count - 1];
                }
                Remove(top);
            });
        }

        /// <summary>Removes the given popup wherever it is in the stack; false when it is not open.</summary>
        internal async Task<bool> RemoveAsync(PopupPage page)
        {
            var removed = false;
            await OnUiThread(() => removed = Remove(page));
            return removed;
        }

        private bool Remove(PopupPage page)
        {
            bool clearParent;
            lock (_stack)
            {
                if (!_stack.Remove(page))
                    return false;
                clearParent = _parentedByUs.Remove(page);
            }

            page.SendDisappearing();
            if (clearParent && page.Parent == Application.Current)
                page.Parent = null;
            Popped?.Invoke(this, page);
            return true;
        }

        /// <summary>
        /// Runs the stack change on the UI thread, as a page appears there; when the platform has
        /// no UI thread set up (no Device.PlatformServices) it runs on the caller's thread.
        /// </summary>
        private static Task OnUiThread(Action action)
        {
            bool invokeRequired;
            try
            {
                invokeRequired = Device.PlatformServices != null && Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                invokeRequired = false;
            }

            if (invokeRequired)
                return Device.InvokeOnMainThreadAsync(action);

            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }
    }
}
