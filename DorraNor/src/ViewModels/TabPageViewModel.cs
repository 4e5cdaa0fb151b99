/*
 * Base view model for tab pages: it implements Prism's navigation, initialization, lifecycle and
 * destruction interfaces with empty virtual members, so subclasses override only what they need,
 * and it turns changes of IsActive into the IsActiveChanged event.
 */
using System;
using System.Threading.Tasks;
using Prism;
using Prism.AppModel;
using Prism.Mvvm;
using Prism.Navigation;

namespace DorraNor.ViewModels
{
    public class TabPageViewModel : BindableBase, IActiveAware, IDestructible, INavigatedAware, IInitializeAsync, IInitialize, IApplicationLifecycleAware
    {
        bool _isActive;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value) return;

                // SetProperty stores the new value before calling RaiseIsActiveChanged, so
                // handlers already read the updated IsActive.
                SetProperty(ref _isActive, value, RaiseIsActiveChanged);
            }
        }

        public virtual void Destroy() { }

        protected virtual void RaiseIsActiveChanged() => IsActiveChanged?.Invoke(this, EventArgs.Empty);

        public virtual void OnNavigatedFrom(INavigationParameters parameters){}
        public virtual void OnNavigatedTo(INavigationParameters parameters){}
        public virtual Task InitializeAsync(INavigationParameters parameters)
        {
            return Task.CompletedTask;
        }
        public virtual void Initialize(INavigationParameters parameters) { }
        public virtual void OnResume() { }
        public virtual void OnSleep() { }        
    }
}
