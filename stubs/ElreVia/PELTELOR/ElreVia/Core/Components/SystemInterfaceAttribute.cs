// Stand-in of the host (IDE core) type SystemInterfaceAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// On a class: the class is a system instance, created once at start under the given
    /// interface name. On an interface: the interface is served by a system instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
    public class SystemInterfaceAttribute : Attribute
    {
        public SystemInterfaceAttribute()
        {
        }

        public SystemInterfaceAttribute(string stInterfaceName)
        {
            InterfaceName = stInterfaceName;
        }

        /// <summary>The interface given by its type (its full name).</summary>
        public SystemInterfaceAttribute(Type interfaceType)
        {
            InterfaceName = interfaceType.FullName;
        }

        public string InterfaceName { get; }
    }
}
