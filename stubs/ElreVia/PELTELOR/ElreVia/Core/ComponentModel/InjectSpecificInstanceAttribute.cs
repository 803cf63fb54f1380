// Stand-in of the host (IDE core) type InjectSpecificInstanceAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Injects a provider for the type with the given type guid.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class InjectSpecificInstanceAttribute : Attribute
    {
        public InjectSpecificInstanceAttribute(string stTypeGuid)
        {
            TypeGuid = new Guid(stTypeGuid);
        }

        public Guid TypeGuid { get; }

        public bool Shared { get; set; }

        public bool Optional { get; set; }
    }
}
