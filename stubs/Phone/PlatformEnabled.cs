// The phone stand-in: a renderer tells each element it is on a platform (IsPlatformEnabled);
// without it a page keeps its DisplayAlert/DisplayActionSheet calls pending. With no renderer,
// this marks every element of the app, the pages and the popups as on the platform.
using System.Linq;
using System.Reflection;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Phone
{
    public static class PlatformEnabled
    {
        static readonly PropertyInfo IsPlatformEnabled =
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        /// <summary>Keeps the app's elements marked from now on.</summary>
        public static void Watch(Application app)
        {
            app.DescendantAdded += (s, e) => Mark(e.Element);
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    MarkAll();
            };
            PopupNavigation.Instance.Pushed += (s, popup) => Mark(popup);
            MarkAll();
        }

        public static void MarkAll()
        {
            var app = Application.Current;
            if (app?.MainPage != null)
            {
                Mark(app.MainPage);
                foreach (var modal in app.MainPage.Navigation.ModalStack)
                    Mark(modal);
            }
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                Mark(popup);
        }

        public static void Mark(Element element)
        {
            if (element == null)
                return;
            if (element is VisualElement visual && IsPlatformEnabled != null && !(bool)IsPlatformEnabled.GetValue(visual))
                IsPlatformEnabled.SetValue(visual, true);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Mark(child);
            if (element is NavigationPage nav)
                foreach (var page in nav.Navigation.NavigationStack)
                    Mark(page);
        }
    }
}
