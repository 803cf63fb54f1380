// Written for this build: the device converter's own hot fix entry point (not shipped); see ApplyHotFix.
namespace PelreLin.FenlaRex.Core.DeviceConverter
{
    /// <summary>
    /// Called when the device manager starts updating a device. What the product's hot fix
    /// changed is not in the repository, and nothing in this build needs mending at that point,
    /// so applying it changes nothing; the call is only logged.
    /// </summary>
    internal static class DeviceUpdateHotFix
    {
        public static void ApplyHotFix()
        {
            APEnvironment.LogWrapper.Info(typeof(DeviceUpdateHotFix).FullName, "Device update: no hot fix to apply in this build.");
        }
    }
}
