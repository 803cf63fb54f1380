// Stand-in of the host (IDE core) type PlugInGuidAttribute : a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>The guid of a plug-in, on its assembly.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public class PlugInGuidAttribute : Attribute
    {
        public PlugInGuidAttribute(string stGuid)
        {
            Guid = new Guid(stGuid);
        }

        public Guid Guid { get; }
    }
}
