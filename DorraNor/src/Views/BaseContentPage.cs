/*
 * Pages pass their appearing and disappearing events to a bound view model that implements
 * ILifeCycleAware, await its handler, and report any exception to App Center rather than letting
 * it escape. The derived page also hides the main page's tab bar each time it appears.
 */
using System;
using DorraNor.Interfaces;
using Microsoft.AppCenter.Crashes;
using Prism;
using Prism.Navigation;
using Xamarin.Forms;

namespace DorraNor.Views
{
    public class BaseContentPage : ContentPage
    {
        public BaseContentPage()
        {
            NavigationPage.SetBackButtonTitle (this, string.Empty);
            // The cast throws at construction if the application resources have no entry under
            // this key or the entry is not a Color.
            BackgroundColor = (Color)Prism.PrismApplicationBase.Current.Resources ["BackgroundColor"];
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing ();
            // Because the override is async void, no caller could observe an exception, so it is
            // caught and reported here.
            try
            {
                ILifeCycleAware viewModel = BindingContext as ILifeCycleAware;
                if (viewModel != null)
                {
                    await viewModel.OnDisappearing ();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError (ex);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing ();
            try
            {
                ILifeCycleAware viewModel = BindingContext as ILifeCycleAware;
                if (viewModel != null)
                {
                    await viewModel.OnAppearing ();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError (ex);
            }
        }
    }

    public class NoTabBarPage: BaseContentPage
    {
        protected override void OnAppearing ()
        {
            base.OnAppearing ();
            // The tab bar is hidden only when the application's root page is a MainPage; otherwise
            // nothing changes.
            if (Xamarin.Forms.Application.Current.MainPage is MainPage main)
            {
                main.TabBarHidden = true;
            }
        }
    }
}
