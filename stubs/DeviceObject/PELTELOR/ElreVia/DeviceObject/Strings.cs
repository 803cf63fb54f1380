// Stand-in half of the host's device object plug-in (type Strings): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The texts of the device object.</summary>
    internal static class Strings
    {
        /// <summary>{0}: the library, {1}: its version.</summary>
        internal static string ErrorNoLib
        {
            get { return "The library {0} ({1}) could not be added to the application."; }
        }
    }
}
