// Missing vendor code (CodeBase.DeviceBinding), written for this build from its callers (013's common code and mapping update,
// 213's diagnostic variable update); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CodeBase.DeviceBinding
{
    /// <summary>Finds the device binding types of an assembly.</summary>
    public static class DeviceBindingScan
    {
        /// <summary>
        /// The concrete classes of the assembly that implement <see cref="IDeviceBinding"/> and are bound to devices
        /// (<see cref="DeviceBindAttribute"/> or <see cref="DeviceMatchAttribute"/>), in the assembly's order.
        /// </summary>
        public static IEnumerable<Type> GetTypesFromAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }

            return types.Where(t => t.IsClass && !t.IsAbstract && typeof(IDeviceBinding).IsAssignableFrom(t)
                && (t.IsDefined(typeof(DeviceBindAttribute), true) || t.IsDefined(typeof(DeviceMatchAttribute), true)));
        }
    }
}
