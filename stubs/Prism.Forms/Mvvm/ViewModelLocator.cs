// Stand-in for the Prism library, written for this project: ViewModelLocator.AutowireViewModel.
using System;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    /// <summary>
    /// AutowireViewModel="True" sets the view's BindingContext to a view model from the container:
    /// the one registered for the view with RegisterForNavigation&lt;TView, TViewModel&gt;, else
    /// X.Views.FooPage -&gt; X.ViewModels.FooPageViewModel (X.Views.FooView -&gt; X.ViewModels.FooViewModel)
    /// in the view's assembly. The view model gets a navigation service of its own, bound to the view.
    /// When no view model is found the BindingContext is left alone.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false, propertyChanged: OnAutowireViewModelChanged);

        public static bool GetAutowireViewModel(BindableObject bindable) => (bool)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool value) => bindable.SetValue(AutowireViewModelProperty, value);

        static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)newValue)
            {
                Autowire(bindable);
            }
        }

        internal static void Autowire(BindableObject view)
        {
            if (view is TabbedPage tabbedPage)
            {
                TabActivation.Attach(tabbedPage);
            }

            var viewModelType = PageRegistry.GetViewModelType(view.GetType()) ?? FindByConvention(view.GetType());
            if (viewModelType == null)
            {
                return;
            }

            var navigationService = new PageNavigationService(view as Element);
            view.BindingContext = ContainerHolder.Current.Resolve(viewModelType, navigationService);
        }

        static Type FindByConvention(Type viewType)
        {
            string fullName = viewType.FullName;
            int views = fullName?.LastIndexOf(".Views.", StringComparison.Ordinal) ?? -1;
            if (views < 0)
            {
                return null;
            }

            string viewName = viewType.Name;
            string suffix = viewName.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            string viewModelName = fullName.Substring(0, views) + ".ViewModels." + fullName.Substring(views + ".Views.".Length) + suffix;
            return viewType.Assembly.GetType(viewModelName);
        }
    }
}
