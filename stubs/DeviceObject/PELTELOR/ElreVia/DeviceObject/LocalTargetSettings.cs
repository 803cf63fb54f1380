// Stand-in half of the host's device object plug-in (type LocalTargetSettings): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The target settings the device object reads.</summary>
    [TypeGuid("{0D7E4B28-5A61-4F93-8C2B-1E9A6F3D5C80}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>Whether the I/O function block instances are hidden from the user.</summary>
        internal static IRegisteredTargetSetting HideIoFbInstances
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("deviceconfiguration\\hide-io-fb-instances"); }
        }
    }
}
