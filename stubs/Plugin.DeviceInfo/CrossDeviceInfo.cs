// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo): the app's version and build, read from
// the app assembly "DorraNor" (else the entry assembly).
using System;
using System.Linq;
using System.Reflection;

namespace Plugin.DeviceInfo
{
    public interface IDeviceInfo
    {
        /// <summary>The informational version without its "+metadata" part, else major.minor.build.</summary>
        string AppVersion { get; }

        /// <summary>The file version, else the full four-part assembly version.</summary>
        string AppBuild { get; }
    }

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new AssemblyDeviceInfo();

        private sealed class AssemblyDeviceInfo : IDeviceInfo
        {
            /// <summary>
            /// In this stub the version comes from assembly attributes, whereas the plugin reads it
            /// from the platform's app package (the Android version name, the iOS bundle short
            /// version).
            /// </summary>
            public string AppVersion
            {
                get
                {
                    var assembly = AppAssembly();
                    var informational = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
                    if (!string.IsNullOrWhiteSpace(informational))
                    {
                        var plus = informational.IndexOf('+');
                        return plus >= 0 ? informational.Substring(0, plus) : informational;
                    }
                    return (assembly.GetName().Version ?? new Version(0, 0, 0)).ToString(3);
                }
            }

            /// <summary>
            /// The plugin gives the Android version code or the iOS bundle version here.
            /// </summary>
            public string AppBuild
            {
                get
                {
                    var assembly = AppAssembly();
                    var file = assembly.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version;
                    if (!string.IsNullOrWhiteSpace(file))
                        return file;
                    return (assembly.GetName().Version ?? new Version(0, 0, 0, 0)).ToString();
                }
            }

            private static Assembly AppAssembly()
            {
                var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "DorraNor");
                if (loaded != null)
                    return loaded;
                try
                {
                    return Assembly.Load(new AssemblyName("DorraNor"));
                }
                catch (Exception)
                {
                    return Assembly.GetEntryAssembly() ?? typeof(CrossDeviceInfo).Assembly;
                }
            }
        }
    }
}
