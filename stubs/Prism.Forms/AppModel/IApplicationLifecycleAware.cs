// Stand-in for the Prism library, written for this project: IApplicationLifecycleAware.
namespace Prism.AppModel
{
    /// <summary>A page or view model on screen that hears the application going to sleep and resuming.</summary>
    public interface IApplicationLifecycleAware
    {
        void OnResume();

        void OnSleep();
    }
}
