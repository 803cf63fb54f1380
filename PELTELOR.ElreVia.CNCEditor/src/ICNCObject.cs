// Written for this build: the CNC editor's public object interface (119's own, not shipped), from its callers.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>A CNC program object, as other plug-ins see it.</summary>
    public interface ICNCObject
    {
        /// <summary>The object's place in the project.</summary>
        IMetaObject MetaObject { get; set; }
    }
}
