// Missing vendor code (Waa.Devices), written for this build from its callers (166's start-up); not the vendor's own file.
// Compiled into 166_Hadron.
using System.Collections.Generic;
using System.Reflection;

namespace Waa.Devices
{
    /// <summary>The builder of the device model: the plug-in assemblies whose device classes it may use besides its own.</summary>
    public static class DeviceBuilder
    {
        private static readonly List<Assembly> externalAssemblies = new List<Assembly>();

        /// <summary>The assemblies added, each once, in the order added.</summary>
        public static IList<Assembly> ExternalAssemblies => externalAssemblies.AsReadOnly();

        /// <summary>The shape of a device of a configuration (written for 166's project-constraints verifier): a rack's
        /// <see cref="ShapeControllers.DevicesBase.RackBase"/>; null for other devices, which have no shape here.</summary>
        public static object FindDevice(DeviceData.DeviceDataBase device)
        {
            var rack = device as DeviceData.DevicesBase.RackDataBase;
            return rack == null ? null : new ShapeControllers.DevicesBase.RackBase(rack);
        }

        public static void AddExternalAssembly(Assembly assembly)
        {
            if (assembly != null && !externalAssemblies.Contains(assembly))
            {
                externalAssemblies.Add(assembly);
            }
        }
    }
}
