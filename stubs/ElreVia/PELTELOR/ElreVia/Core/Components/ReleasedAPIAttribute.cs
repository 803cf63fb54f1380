// Stand-in of the host (IDE core) type ReleasedAPIAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Marks a member as part of a released (stable) plug-in interface since the given version; it changes nothing at run time.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    public class ReleasedAPIAttribute : Attribute
    {
        public ReleasedAPIAttribute(string version)
        {
            Version = version;
        }

        public string Version { get; }
    }
}
