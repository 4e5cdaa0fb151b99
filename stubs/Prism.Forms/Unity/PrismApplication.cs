// Stand-in for the Prism library, written for this project: PrismApplication on a Unity container.
using Prism.Ioc;
using Unity;

namespace Prism.Unity
{
    /// <summary>The App derives from this; see PrismApplicationBase for what the constructor does.</summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected override IContainerExtension CreateContainerExtension()
        {
            var extension = new UnityContainerExtension(new UnityContainer());
            extension.RegisterNavigationService();
            return extension;
        }
    }
}
