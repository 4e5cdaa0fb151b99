// The phone stand-in: the renderers' part in the pages' lifecycle. Pages that come on screen (the
// top modal page or the main page and, through navigation pages and tabs, the pages shown inside
// it) get Appearing and those that leave the screen get Disappearing, as a phone's renderers send
// them.
using System.Collections.Generic;
using System.Linq;
using Prism.Common;
using Xamarin.Forms;

namespace Phone
{
    public static class Appearances
    {
        static Application _app;
        static List<Page> _shown = new List<Page>();

        /// <summary>Sends what changed since the last call; true when a page appeared or disappeared.</summary>
        public static bool Update()
        {
            var app = Application.Current;
            if (app != _app)
            {
                _app = app;
                _shown = new List<Page>();
            }
            var top = PageUtilities.GetTopPage(app);
            var now = top == null ? new List<Page>() : PageUtilities.GetCurrentChain(top);
            var gone = _shown.Where(page => !now.Contains(page)).Reverse().ToList();
            var come = now.Where(page => !_shown.Contains(page)).ToList();
            _shown = now;
            foreach (var page in gone)
                page.SendDisappearing();
            foreach (var page in come)
                page.SendAppearing();
            return gone.Count + come.Count > 0;
        }
    }
}
